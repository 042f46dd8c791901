/*
 * Marks whether a byte count is exact or only approximate.
 */
namespace MDownloader.Engine.Common {
	public enum DataSizeMode {
		Exact = 0,
		Approximate = 1
	}
}
