namespace Draridex.Commons.Downloader.History
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using Draridex.Commons.Repository;

  /// <summary>
  /// Implementation of an history service.
  /// </summary>
  public sealed class HistoryService : IHistoryService, IHistoryBrowser
  {
    private readonly IRepositoryService repository;
    private readonly RepositoryPointcut pointcut;
    private readonly IHistorySerializer serializer;
    private readonly List<HistoryLine> lines;

    /// <summary>
    /// Initializes a new instance of the HistoryService class.
    /// </summary>
    /// <param name="repository">The repository service to use.</param>
    /// <param name="pointcut">The pointcut of the history.</param>
    /// <param name="serializer">The history serializer.</param>
    public HistoryService(IRepositoryService repository, RepositoryPointcut pointcut, IHistorySerializer serializer)
    {
      this.repository = repository;
      this.pointcut = pointcut;
      this.serializer = serializer;

      this.lines = new List<HistoryLine>();
    }

    /// <summary>
    /// Create an history line.
    /// </summary>
    /// <param name="id">Id assigned to the history line.</param>
    /// <param name="name">The friendly name of this line.</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Create(Guid id, string name)
    {
      // Creating an existing id is ignored, and the original name is kept.
      if (!this.lines.Any(x => x.Id == id))
      {
        this.lines.Add(new HistoryLine(id, name));
      }
    }

    /// <summary>
    /// Register a value to an history line.
    /// </summary>
    /// <param name="id">Id of the history line.</param>
    /// <param name="value">The value to be registered.</param>
    /// <param name="tags">The tags associated to this line.</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Register(Guid id, long value, params HistoryTag[] tags)
    {
      // Values for an id that was never created are dropped silently.
      HistoryLine line = this.lines.FirstOrDefault(x => x.Id == id);
      if (line != null)
      {
        line.Add(value, tags);
      }
    }

    /// <summary>
    /// Get the collection of points of an history between a time frame.
    /// </summary>
    /// <param name="id">Id of the history line to gets points from.</param>
    /// <param name="from">Start of the line.</param>
    /// <param name="to">End of the line.</param>
    /// <param name="tags">Tags to filter the values with.</param>
    /// <returns>An array of points read from the history line individuated by the tags.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public HistoryPoint[] Get(Guid id, DateTime? from, DateTime? to, params HistoryTag[] tags)
    {
      // Returns an empty array when no line has the id.
      var result = from line in this.lines
                   where line.Id == id
                   select line.Get(this.BuildPredicate(@from, to, tags));
      return result.SelectMany(x => x).ToArray();
    }

    /// <summary>
    /// Get the count of points within a period of time.
    /// </summary>
    /// <typeparam name="T">The aggregator to apply.</typeparam>
    /// <param name="id">Id of the history line.</param>
    /// <param name="from">Start of the scope.</param>
    /// <param name="to">End of the scope.</param>
    /// <param name="tags">Tags to filter the values with.</param>
    /// <returns>The count of the points read.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public int Count<T>(Guid id, DateTime? from, DateTime? to, params HistoryTag[] tags)
    {
      var result = from line in this.lines
                   where line.Id == id
                   select line.Count(this.BuildPredicate(@from, to, tags));
      // Returns 0 for an unknown id. The type parameter T is not used.
      return result.FirstOrDefault();
    }

    private Predicate<HistoryPoint> BuildPredicate(DateTime? from, DateTime? to, HistoryTag[] tags)
    {
      // Both bounds are inclusive and a missing bound is open. A point must carry every requested
      // tag, so passing no tags matches all points.
      return x => (!from.HasValue || from.Value <= x.TimePoint) && (!to.HasValue || to.Value >= x.TimePoint) && tags.All(tag => x.HasTag(tag));
    }
  }
}
