using System;
using System.Collections.Generic;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging
{
	/// <summary>
	/// What the logs view shows: the sources and tags to keep, how many rows, and whether it
	/// scrolls to new entries. Each change raises its event; setting an unchanged value raises
	/// none.
	/// </summary>
	public sealed class LogFilterSpecification
	{
		private readonly List<LogSource> sources = new List<LogSource>();
		private readonly List<LogTag> tags = new List<LogTag>();
		private bool autoScroll;
		private int logLimit;

		public event EventHandler AutoScrollChanged;
		public event EventHandler LogLimitChanged;
		public event EventHandler SourceAdded;
		public event EventHandler SourceRemoved;
		public event EventHandler TagAdded;
		public event EventHandler TagRemoved;

		public bool AutoScroll
		{
			get { return autoScroll; }
			set
			{
				if (autoScroll != value)
				{
					autoScroll = value;
					Raise(AutoScrollChanged);
				}
			}
		}

		public int LogLimit
		{
			get { return logLimit; }
			set
			{
				if (logLimit != value)
				{
					logLimit = value;
					Raise(LogLimitChanged);
				}
			}
		}

		/// <summary>
		/// Sources already present are skipped; SourceAdded is raised once per source added.
		/// </summary>
		public void AddSources(params LogSource[] sources)
		{
			foreach (LogSource source in sources)
			{
				if (!this.sources.Contains(source))
				{
					this.sources.Add(source);
					Raise(SourceAdded);
				}
			}
		}

		public void RemoveSource(LogSource source)
		{
			if (sources.Remove(source))
			{
				Raise(SourceRemoved);
			}
		}

		public bool Contains(LogSource source)
		{
			return sources.Contains(source);
		}

		public LogSource[] GetSources()
		{
			return sources.ToArray();
		}

		/// <summary>
		/// Tags already present are skipped; TagAdded is raised once per tag added.
		/// </summary>
		public void AddTags(params LogTag[] tags)
		{
			foreach (LogTag tag in tags)
			{
				if (!this.tags.Contains(tag))
				{
					this.tags.Add(tag);
					Raise(TagAdded);
				}
			}
		}

		public LogTag[] GetTags()
		{
			return tags.ToArray();
		}

		private void Raise(EventHandler handler)
		{
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
