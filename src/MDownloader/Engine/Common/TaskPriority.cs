/*
 * Five task priority levels, from Lowest at zero to Highest.
 */
namespace MDownloader.Engine.Common {
	public enum TaskPriority {
		Lowest = 0,
		Low = 1,
		Normal = 2,
		High = 3,
		Highest = 4,
	}
}
