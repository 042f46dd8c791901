using System;

namespace Draridex.Commons.Logging
{
  /// <summary>
  /// Describes a tag.
  /// </summary>
  public sealed class LogTag
  {
    /// <summary>
    /// The tag id.
    /// </summary>
    private readonly string id;
    /// <summary>
    /// The tag name.
    /// </summary>
    private readonly string name;

    /// <summary>
    /// Initializes a new instance of the <see cref="LogTag"/> class.
    /// </summary>
    /// <param name="id">The tag identifier.</param>
    /// <param name="name">The tag name.</param>
    public LogTag(string id, string name)
    {
      this.id = id;
      this.name = name;
    }

    /// <summary>
    /// Gets the tag identifier.
    /// </summary>
    /// <value>The tag identifier.</value>
    public string Id
    { get { return this.id; } }

    /// <summary>
    /// Gets the tag name.
    /// </summary>
    /// <value>The tag name.</value>
    public string Name
    { get { return this.name; } }

    /// <summary>
    /// Returns a hash code based on the tag identifier.
    /// </summary>
    /// <returns>The hash code of the identifier.</returns>
    /// <exception cref="NullReferenceException">id is <c>Null</c>.</exception>
    public override int GetHashCode()
    {
      // The hash uses only the id, to agree with Equals, and a tag with a null id throws here.
      return id.GetHashCode();
    }

    /// <summary>
    /// Compares two tags by their identifier.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current tag.</param>
    /// <returns>
    /// true if <paramref name="obj"/> is a tag with the same identifier; otherwise, false.
    /// </returns>
    public override bool Equals(object obj)
    {
      var data = (obj as LogTag);
      // Equality uses only the id, so a join or Distinct treats tags with different names as the
      // same tag.
      return (data != null && data.id == this.id);
    }
  }
}
