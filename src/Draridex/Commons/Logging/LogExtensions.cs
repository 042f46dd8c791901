using System.Linq;
using Draridex.Commons.Extensions;

namespace Draridex.Commons.Logging
{
  /// <summary>
  /// Provides common extensions for logging.
  /// </summary>
  public static class LogExtensions
  {
    /// <summary>
    /// Extracts all unique tags.
    /// </summary>
    /// <param name="entries">The list of entries.</param>
    /// <returns>A list of tags.</returns>
    public static LogTag[] ToTags(this LogEntry[] entries)
    {
      // Tags are gathered from each entry's source, so entries from the same source share tags.
      var elements = from entry in entries from tag in entry.Source.Tags select tag;
      // Distinct uses LogTag.Equals, so tags with the same id collapse into one even if their
      // names differ.
      return elements.Distinct().ToArray();
    }
    
    /// <summary>
    /// Filters a list of entries according to sources and tags.
    /// </summary>
    /// <param name="entries">Items to filter</param>
    /// <param name="sources">Selected sources</param>
    /// <param name="tags">Selected tags</param>
    /// <returns>Result of filter.</returns>
    public static LogEntry[] Filter(this LogEntry[] entries, LogSource[] sources, LogTag[] tags)
    {
      // An empty sources or tags array disables that criterion. A source matches itself or any
      // descendant, and any one shared tag is enough.
      var elements =
        from entry in entries
        where sources.Length == 0 || sources.Any(x => entry.Source.IsChildOf(x))
        where tags.Length == 0 || (from x in tags join y in entry.Source.Tags on x equals y select true).Any()
        select entry;

      return elements.ToArray();
    }
  }
}
