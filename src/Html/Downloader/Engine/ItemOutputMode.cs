/*
 * An internal three-way mode (Any, Beginning or End); Any is the default value 0.
 */
namespace Html.Downloader.Engine
{
	internal enum ItemOutputMode
	{
		Any,
		Beginning,
		End
	}
}
