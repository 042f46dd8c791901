/*
 * An internal two-state result telling a caller whether to continue or stop.
 */
namespace Html.Downloader.Engine
{
	internal enum ItemOutputStatus
	{
		Continue,
		Stop
	}
}
