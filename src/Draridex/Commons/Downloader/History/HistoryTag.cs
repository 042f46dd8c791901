namespace Draridex.Commons.Downloader.History
{
  using System;

  /// <summary>
  /// Represents an information associated to a value into an history line.
  /// </summary>
  public sealed class HistoryTag
  {
    /// <summary>
    /// A tag's whole identity is this code; two instances with equal codes are interchangeable in
    /// sets and lookups.
    /// </summary>
    private readonly Guid code;

    /// <summary>
    /// Initializes a new instance of the HistoryTag class.
    /// </summary>
    /// <param name="code">The code of this tag.</param>
    public HistoryTag(Guid code)
    {
      this.code = code;
    }

    /// <summary>
    /// Gets the code of this tag.
    /// </summary>
    public Guid Code
    {
      get { return this.code; }
    }

    /// <summary>
    /// Gets the hash code of the code.
    /// </summary>
    /// <returns>The hash code of the internal code property.</returns>
    public override int GetHashCode()
    {
      // Kept consistent with Equals, which HashSet lookups in HistoryPoint depend on.
      return this.Code.GetHashCode();
    }

    /// <summary>
    /// Gets a value that indicates whether the values are equals.
    /// </summary>
    /// <param name="obj">The object to compare with this instance.</param>
    /// <returns>True if the current object is equal to the obj parameter; otherwise, false.</returns>
    public override bool Equals(object obj)
    {
      var tag = obj as HistoryTag;
      return tag != null && tag.Code == this.Code;
    }
  }
}
