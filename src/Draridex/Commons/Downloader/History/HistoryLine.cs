namespace Draridex.Commons.Downloader.History
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.CompilerServices;
  using System.Linq;

  /// <summary>
  /// Represents a line of timed values kept in the history.
  /// </summary>
  public sealed class HistoryLine
  {
    /// <summary>
    /// Identity of the line; HistoryService does not add a second line with the same id.
    /// </summary>
    private readonly Guid id;
    private readonly string name;
    private readonly List<HistoryPoint> points;
    /// <summary>
    /// Starts at DateTime.MinValue, so the first call to CleanUp always runs a purge.
    /// </summary>
    private DateTime lastCleanUp;

    public HistoryLine(Guid id, string name)
    {
      this.id = id;
      this.name = name;

      this.points = new List<HistoryPoint>();
    }

    /// <summary>
    /// Gets the id associated to this history line.
    /// </summary>
    public Guid Id
    {
      get { return this.id; }
    }

    /// <summary>
    /// Gets the name associated to this history line.
    /// </summary>
    public string Name
    {
      get { return this.name; }
    }

    /// <summary>
    /// Adds a point with the current time into this history line.
    /// </summary>
    /// <param name="value">The value associated to this point.</param>
    /// <param name="tags">The tags associated to this point.</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Add(long value, params HistoryTag[] tags)
    {
      // Cleanup runs on every access, so the points stay bounded without a separate timer.
      this.CleanUp();
      // Local time, matching the DateTime.Now used by CleanUp for age comparisons.
      this.points.Add(new HistoryPoint(DateTime.Now, value, tags));
    }

    /// <summary>
    /// Adds a point into this history line.
    /// </summary>
    /// <param name="point">The point to add.</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Add(HistoryPoint point)
    {
      this.CleanUp();
      // A point with an old TimePoint is kept until the next purge, at most 15 seconds later, then
      // dropped.
      this.points.Add(point);
    }

    /// <summary>
    /// Gets the history points of this history line.
    /// </summary>
    /// <param name="predicate">The predicate associated to this history line.</param>
    /// <returns>Gets all the points filtered by a particular predicate.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public HistoryPoint[] Get(Predicate<HistoryPoint> predicate)
    {
      this.CleanUp();
      // The result is sorted by time, whatever order points were added in.
      return this.points.Where(x => predicate(x)).OrderBy(x => x.TimePoint).ToArray();
    }

    /// <summary>
    /// Get the count of the points in this history line.
    /// </summary>
    /// <param name="predicate">The predicate associated to this history line.</param>
    /// <returns>Gets all the points filtered by a particular predicate.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public int Count(Predicate<HistoryPoint> predicate)
    {
      this.CleanUp();
      return this.points.Where(x => predicate(x)).Count();
    }

    private void CleanUp()
    {
      // Purges at most once every 15 seconds. Between purges, points older than five minutes can
      // still be returned.
      if (this.lastCleanUp + TimeSpan.FromSeconds(15) > DateTime.Now) return;
      DateTime time = DateTime.Now.AddMinutes(-5);

      this.lastCleanUp = DateTime.Now;
      // Keeps only points from the last five minutes. At 12:10:00, a point at 12:04:59 is removed
      // and one at 12:05:00 stays.
      this.points.RemoveAll(x => x.TimePoint < time);
    }
  }
}
