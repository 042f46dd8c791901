/*
 * Event data for a download entry's progress report, carrying the given progress and speed
 * alongside the entry kept by the base event data.
 */
namespace MDownloader.Engine.Common {
	public sealed class DownloadEntryProgressEventArgs : EntryEventArgs {
		private readonly Progress progress;
		private readonly Speed speed;

		public DownloadEntryProgressEventArgs(DownloadEntry target, Progress progress, Speed speed) : base(target) {
			this.progress = progress;
			this.speed = speed;
		}

		public Progress Progress { get { return this.progress; } }
		public Speed Speed { get { return this.speed; } }
	}
}
