/*
 * Event data carrying a single upload entry, typed as an upload rather than a base entry.
 */
using System;

namespace MDownloader.Engine.Common {
	public class UploadEntryEventArgs : EventArgs {
		private readonly UploadEntry target;

		public UploadEntryEventArgs(UploadEntry target) {
			this.target = target;
		}

		public UploadEntry Target { get { return this.target; } }
	}
}
