/*
 * Task states: actively working or waiting in a queue.
 */
namespace MDownloader.Engine.Common {
	public enum TaskStatus {
		Working = 0,
		Queued = 1,
	}
}
