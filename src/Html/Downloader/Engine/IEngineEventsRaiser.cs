/*
 * The internal counterpart of IEngineEvents, with one method per declared event; each takes an
 * Entry, except progress, which takes a DownloadEntry.
 */
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
	internal interface IEngineEventsRaiser
	{
		void OnConfigurationChanged();
		void OnItemAdded(Entry entry);
		void OnItemChanged(Entry entry);
		void OnItemRemoved(Entry entry);
		void OnItemQueued(Entry entry);
		void OnItemStarted(Entry entry);
		void OnItemStopped(Entry entry);
		void OnItemFinished(Entry entry);
		void OnItemFailed(Entry entry);
		void OnItemProgressChanged(DownloadEntry entry);
	}
}
