/*
 * Event data naming a single entry, download or upload, as its target.
 */
using System;

namespace MDownloader.Engine.Common {
	public class EntryEventArgs : EventArgs {
		private readonly Entry target;

		public EntryEventArgs(Entry target) {
			this.target = target;
		}

		public Entry Target { get { return this.target; } }
	}
}
