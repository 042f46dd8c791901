/*
 * States of a resource, from working to disabled, removed or banned.
 */
namespace MDownloader.Engine.Common {
	public enum ResourceStatus {
		Working = 0,
		Disabled = 1,
		Incompatible = 2,
		Removed = 3,
		Cancelled = 4,
		Banned = 5,
	}
}
