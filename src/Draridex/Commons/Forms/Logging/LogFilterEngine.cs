/*
 * Decides which log entries pass a filter specification of sources and tags. GetLogs lets the
 * service narrow entries by source and applies the tag test itself, while IsValid checks one entry
 * against both tests. An empty source or tag set in the specification lets every entry through
 * that test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging
{
	internal sealed class LogFilterEngine
	{
		public Draridex.Commons.Logging.LogEntry[] GetLogs(LogFilterSpecification specification, ILoggingManager service)
		{
			// Sources are filtered by the service call and tags here. The service keeps entries
			// oldest first, so the last LogLimit matches, the newest, are kept, newest first.
			IEnumerable<LogEntry> entries = service.GetAllEntries(specification.GetSources()).Where<LogEntry>(delegate(LogEntry entry) { return this.HasValidTags(specification, entry); });
			return entries.Reverse<LogEntry>().Take<LogEntry>(specification.LogLimit).ToArray<LogEntry>();
		}

		public bool IsValid(LogFilterSpecification specification, LogEntry entry)
		{
			return this.HasValidSource(specification, entry) && this.HasValidTags(specification, entry);
		}

		private bool HasValidSource(LogFilterSpecification specification, LogEntry entry)
		{
			// Sources are compared with Equals, so an entry passes if its source equals any one of
			// the listed sources.
			return (!specification.GetSources().Any<LogSource>() || specification.GetSources().Any<LogSource>(delegate(LogSource x) { return x.Equals(entry.Source); }));
		}

		private bool HasValidTags(LogFilterSpecification specification, LogEntry entry)
		{
			if (!specification.GetTags().Any<LogTag>())
			{
				return true;
			}
			// Tags match on Id rather than by reference, so one Id shared by the entry source's
			// tags and the filter tags is enough.
			IEnumerable<LogTag> matchingTags = from entryTag in entry.Source.Tags
				join filterTag in specification.GetTags() on entryTag.Id equals filterTag.Id
				select entryTag;
			return matchingTags.Any<LogTag>();
		}
	}
}
