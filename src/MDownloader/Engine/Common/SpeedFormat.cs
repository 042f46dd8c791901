/*
 * Output units for rendering a speed; only kilobytes per second exists.
 */
namespace MDownloader.Engine.Common {
	public enum SpeedFormat {
		KilobytesPerSecond = 0,
	}
}
