namespace Draridex.Commons.Downloader.History
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Represents a point in the history of a value.
  /// </summary>
  public sealed class HistoryPoint
  {
    private readonly DateTime timepoint;
    private readonly long value;
    /// <summary>
    /// Stored as a set, so a tag passed twice is kept once.
    /// </summary>
    private readonly HashSet<HistoryTag> tags;

    /// <summary>
    /// Initializes a new instance of the HistoryPoint class.
    /// </summary>
    /// <param name="value">The value of this surce.</param>
    public HistoryPoint(DateTime timepoint, long value, params HistoryTag[] tags)
    {
      this.timepoint = timepoint;
      this.value = value;
      // Throws ArgumentNullException if tags is an explicit null array; calling with no tags
      // yields an empty set.
      this.tags = new HashSet<HistoryTag>(tags);
    }

    /// <summary>
    /// Gets the time associated to this point.
    /// </summary>
    public DateTime TimePoint
    {
      get { return this.timepoint; }
    }

    /// <summary>
    /// Gets the value associated to this point.
    /// </summary>
    public long Value
    {
      get { return this.value; }
    }

    /// <summary>
    /// Get all the tags associated.
    /// </summary>
    /// <returns>All the tags associated to this point.</returns>
    public HistoryTag[] GetAllTags()
    {
      return this.tags.ToArray();
    }

    /// <summary>
    /// Gets a value indicating if the point has an associated tag.
    /// </summary>
    /// <param name="tag">The tag associated.</param>
    /// <returns>A value indicating if the points has the tag associated.</returns>
    public bool HasTag(HistoryTag tag)
    {
      // Uses HistoryTag equality, so a different instance with the same code matches.
      return this.tags.Contains(tag);
    }
  }
}
