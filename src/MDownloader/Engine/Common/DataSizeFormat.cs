/*
 * Selects how a size is rendered; Default shares Megabytes' value, zero.
 */
namespace MDownloader.Engine.Common {
	public enum DataSizeFormat {
		Megabytes = 0,
		Default = 0
	}
}
