/*
 * Event data carrying several download entries at once; params lets callers pass them individually
 * or as one array.
 */
using System;

namespace MDownloader.Engine.Common {
	public class DownloadEntryGroupEventArgs : EventArgs {
		private readonly DownloadEntry[] targets;

		public DownloadEntryGroupEventArgs(params DownloadEntry[] targets) {
			this.targets = targets;
		}

		public DownloadEntry[] Targets { get { return this.targets; } }
	}
}
