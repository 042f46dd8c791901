/*
 * Upload lifecycle states, with Exporting added after the usual ones.
 */
namespace MDownloader.Engine.Common {
	public enum UploadStatus {
		Stopped = 0,
		Queued = 1,
		Working = 2,
		Finished = 3,
		Failed = 4,
		Exporting = 5
	}
}
