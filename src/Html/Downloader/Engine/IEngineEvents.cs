/*
 * Events a subscriber can attach to: one configuration-change event, and per-entry events for
 * adding, changing, removing, queueing, starting, stopping, finishing and failing, plus progress
 * carried by its own argument type.
 */
using System;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
	public interface IEngineEvents
	{
		event EventHandler ConfigurationChanged;
		event EventHandler<EntryEventArgs> ItemAdded;
		event EventHandler<EntryEventArgs> ItemChanged;
		event EventHandler<EntryEventArgs> ItemRemoved;
		event EventHandler<EntryEventArgs> ItemQueued;
		event EventHandler<EntryEventArgs> ItemStarted;
		event EventHandler<EntryEventArgs> ItemStopped;
		event EventHandler<EntryEventArgs> ItemFinished;
		event EventHandler<EntryEventArgs> ItemFailed;
		event EventHandler<DownloadEntryProgressEventArgs> ItemProgressChanged;
	}
}
