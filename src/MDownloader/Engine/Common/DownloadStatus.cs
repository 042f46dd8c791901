/*
 * Lifecycle states of a download, from stopped through finished, failed or removed.
 */
namespace MDownloader.Engine.Common {
	public enum DownloadStatus {
		Stopped = 0,
		Queued = 1,
		Downloading = 2,
		Finished = 3,
		Failed = 4,
		Removed = 5,
	}
}
