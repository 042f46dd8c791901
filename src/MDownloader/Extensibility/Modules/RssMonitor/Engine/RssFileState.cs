/*
 * Lists the two states an RSS file can have; a field left unset reads as Active, which is zero.
 */
namespace MDownloader.Extensibility.Modules.RssMonitor.Engine
{
	internal enum RssFileState
	{
		Active,
		Archived
	}
}
