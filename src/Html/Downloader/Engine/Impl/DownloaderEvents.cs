/*
 * Keeps one delegate field per engine event and exposes each through explicit add and remove
 * accessors, so listeners subscribe through the IEngineEvents side while engine code fires events
 * through the IEngineEventsRaiser side with the matching On method. Each On method checks its
 * field first, so raising an event with no subscribers does nothing and throws nothing. Every
 * raise sends this instance as sender and builds fresh event arguments around the given entry.
 * Progress events also read the entry's Progress and Speed at the moment of raising, so listeners
 * get those values as they stood then.
 */
using System;
using Html.Downloader.Engine.Tasks;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine.Impl
{
  internal sealed class DownloaderEvents : IEngineEvents, IEngineEventsRaiser {
    /// <summary>
    /// Each field is null until the first handler is added, and becomes null again once the last
    /// handler is removed.
    /// </summary>
    private EventHandler configurationChanged;
    private EventHandler<EntryEventArgs> itemAdded;
    private EventHandler<EntryEventArgs> itemChanged;
    private EventHandler<EntryEventArgs> itemRemoved;
    private EventHandler<EntryEventArgs> itemQueued;
    private EventHandler<EntryEventArgs> itemStarted;
    private EventHandler<EntryEventArgs> itemStopped;
    private EventHandler<EntryEventArgs> itemFinished;
    private EventHandler<EntryEventArgs> itemFailed;
    private EventHandler<DownloadEntryProgressEventArgs> itemProgressChanged;

    /// <summary>
    /// The accessors only combine or remove delegates on the backing field; += builds a new
    /// combined delegate, so a handler added twice is called twice, and -= removes one occurrence.
    /// </summary>
    public event EventHandler ConfigurationChanged {
      add {
        configurationChanged += value;
      }
      remove {
        configurationChanged -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemAdded {
      add {
        itemAdded += value;
      }
      remove {
        itemAdded -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemChanged {
      add {
        itemChanged += value;
      }
      remove {
        itemChanged -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemRemoved {
      add {
        itemRemoved += value;
      }
      remove {
        itemRemoved -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemQueued {
      add {
        itemQueued += value;
      }
      remove {
        itemQueued -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemStarted {
      add {
        itemStarted += value;
      }
      remove {
        itemStarted -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemStopped {
      add {
        itemStopped += value;
      }
      remove {
        itemStopped -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemFinished {
      add {
        itemFinished += value;
      }
      remove {
        itemFinished -= value;
      }
    }

    public event EventHandler<EntryEventArgs> ItemFailed {
      add {
        itemFailed += value;
      }
      remove {
        itemFailed -= value;
      }
    }

    public event EventHandler<DownloadEntryProgressEventArgs> ItemProgressChanged {
      add {
        itemProgressChanged += value;
      }
      remove {
        itemProgressChanged -= value;
      }
    }

    public void OnConfigurationChanged() {
      // The null test is what lets events fire safely before anyone has subscribed.
      if (configurationChanged != null) {
        configurationChanged(this, EventArgs.Empty);
      }
    }

    public void OnItemAdded(Entry entry) {
      if (itemAdded != null) {
        // A new EntryEventArgs is built per raise, so handlers never share an argument instance
        // between separate raises.
        itemAdded(this, new EntryEventArgs(entry));
      }
    }

    public void OnItemChanged(Entry entry) {
      if (itemChanged != null) {
        itemChanged(this, new EntryEventArgs(entry));
      }
    }

    public void OnItemRemoved(Entry entry) {
      if (itemRemoved != null) {
        itemRemoved(this, new EntryEventArgs(entry));
      }
    }

    public void OnItemQueued(Entry entry) {
      if (itemQueued != null) {
        itemQueued(this, new EntryEventArgs(entry));
      }
    }

    public void OnItemStarted(Entry entry) {
      if (itemStarted != null) {
        itemStarted(this, new EntryEventArgs(entry));
      }
    }

    public void OnItemStopped(Entry entry) {
      if (itemStopped != null) {
        itemStopped(this, new EntryEventArgs(entry));
      }
    }

    public void OnItemFinished(Entry entry) {
      if (itemFinished != null) {
        itemFinished(this, new EntryEventArgs(entry));
      }
    }

    public void OnItemFailed(Entry entry) {
      if (itemFailed != null) {
        itemFailed(this, new EntryEventArgs(entry));
      }
    }

    /// <summary>
    /// Takes a DownloadEntry rather than an Entry because only download entries carry the Progress
    /// and Speed values copied into the arguments.
    /// </summary>
    public void OnItemProgressChanged(DownloadEntry entry) {
      if (itemProgressChanged != null) {
        // Progress and Speed are passed as separate values beside the entry, so handlers see the
        // numbers read at this moment even if the entry changes later.
        itemProgressChanged(this, new DownloadEntryProgressEventArgs(entry, entry.Progress, entry.Speed));
      }
    }
  }
}
