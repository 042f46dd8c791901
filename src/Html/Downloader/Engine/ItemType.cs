/*
 * An internal marker saying whether an item is a download or an upload.
 */
namespace Html.Downloader.Engine
{
	internal enum ItemType
	{
		Download,
		Upload
	}
}
