/*
 * Event data that carries one log entry, given at construction and exposed read-only.
 */
using System;

namespace Draridex.Commons.Logging
{
	public sealed class LogEntryEventArgs : EventArgs
	{
		private LogEntry entry;

		public LogEntryEventArgs(LogEntry entry)
		{
			this.entry = entry;
		}

		public LogEntry Entry
		{
			get
			{ return this.entry;
			}
		}
	}
}
