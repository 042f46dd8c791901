/*
 * Lists four link states; Found is zero, so a link value left unset reads as Found.
 */
namespace MDownloader.Extensibility.Modules.RssMonitor.Engine
{
	internal enum RssLinkState
	{
		Found,
		Analyzing,
		Excluded,
		Promoted
	}
}
