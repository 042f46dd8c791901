namespace Draridex.Commons.Downloader.History
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Represents extensions methods for the history point collections
  /// </summary>
  public static class HistoryPointExtensions
  {
    /// <summary>
    /// Group by time interval and apply an aggregator.
    /// </summary>
    /// <param name="points">The points to group.</param>
    /// <param name="span">The time interval to be applied to the points.</param>
    /// <param name="predicate">The predicate associated.</param>
    /// <param name="grouper">The grouper method.</param>
    /// <returns>A array of points groupped by the time interval passed as parameter.</returns>
    public static HistoryPoint[] Group(this HistoryPoint[] points, DateTime from, DateTime to, TimeSpan span, Predicate<HistoryPoint> predicate, Func<long[], long> grouper)
    {
      // Maps the start of each bucket to the aggregated value of the points in it.
      var datapoints = new Dictionary<DateTime, long>();

      // Filter the values within time frame.
      for (DateTime bucket = new DateTime(from.Year, from.Month, from.Day, from.Hour, from.Minute, 0);
        bucket < to + span;
        bucket = bucket.Add(span))
      {
        // Skips a bucket that ends before `from`.
        if (bucket + span >= from)
        {
          // Every bucket is emitted, so the grouper must handle an empty array for buckets with no
          // points.
          datapoints.Add(bucket, grouper(points.Where(x => x.TimePoint >= bucket && x.TimePoint < (bucket + span) && predicate(x)).Select(x => x.Value).ToArray()));
        }
      }

      return datapoints.Select(x => new HistoryPoint(x.Key, x.Value)).OrderBy(x => x.TimePoint).ToArray();
    }

    /// <summary>
    /// Group by time interval and apply an aggregator.
    /// </summary>
    /// <param name="points">The points to group.</param>
    /// <param name="span">The time interval to be applied to the points.</param>
    /// <param name="predicate">The predicate associated.</param>
    /// <param name="grouper">The grouper method.</param>
    /// <returns>A array of points groupped by the time interval passed as parameter.</returns>
    public static HistoryPoint[] Group(this HistoryPoint[] points, TimeSpan span, Predicate<HistoryPoint> predicate, Func<long[], long> grouper)
    {
      DateTime today = DateTime.Today;
      // Without points, both bounds are today's midnight, which still produces buckets from the
      // grouper's empty-input result.
      DateTime from = points.Length != 0 ? points.Min(x => x.TimePoint) : today;
      DateTime to = points.Length != 0 ? points.Max(x => x.TimePoint) : today;

      return points.Group(from, to, span, predicate, grouper);
    }

    /// <summary>
    /// Applies an aggregator
    /// </summary>
    /// <typeparam name="T">The type of the source collection.</typeparam>
    /// <param name="aggregator">The aggregator method.</param>
    /// <returns>A array of points aggregated.</returns>
    public static long Aggregate<T>(this HistoryPoint[] points, Func<long[], long> aggregator)
    {
      // T plays no part, so it must be given explicitly at each call.
      return aggregator(points.Select(x => x.Value).ToArray());
    }
  }
}
