/*
 * Lists the two states an RSS entry can have; a field left unset reads as Active, which is zero.
 */
namespace MDownloader.Extensibility.Modules.RssMonitor.Engine
{
	internal enum RssEntryState
	{
		Active,
		Archived
	}
}
