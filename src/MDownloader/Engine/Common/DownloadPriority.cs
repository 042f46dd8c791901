/*
 * Download priority levels, ordered from Low at zero up to Higher.
 */
namespace MDownloader.Engine.Common {
	public enum DownloadPriority {
		Low = 0,
		Normal = 1,
		High = 2,
		Higher = 3,
	}
}
