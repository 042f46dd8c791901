/*
 * Represents one search result. Its identity and listing data are fixed at construction, while its
 * analysis state can change. Found links collect in a de-duplicated list. PromoteLink moves a link
 * out of that list and records the resolved Resource, and GetTotalSize sums the sizes of those
 * Resources. Every list method is synchronized on the instance, and each State assignment raises
 * StateChanged. Equality and hashing use only Id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using MDownloader.Engine.Common;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
	internal sealed class FilesTubeEntry
	{
		private readonly string id;
		private readonly int ordinal;
		
		private readonly string title;
		private readonly DateTime added;
		private readonly DataSize size;
		private readonly Uri location;

		private readonly List<string> links;
		private readonly List<Resource> sources;

		private Uri source;
		private ProviderInfo provider;
		private FilesTubeEntryState state;

		/// <summary>
		/// A new entry starts in the Info state with empty link and source lists.
		/// </summary>
		public FilesTubeEntry(string id, int ordinal, string title, DateTime added, DataSize size, Uri location)
		{
			this.id = id;
			this.ordinal = ordinal;
			
			this.title = title;
			this.added = added;
			this.size = size;
			this.location = location;

			this.links = new List<string>();
			this.sources = new List<Resource>();

			this.state = FilesTubeEntryState.Info;
		}

		/// <summary>
		/// Raised on the thread that assigns State, even when the value does not change.
		/// </summary>
		public event EventHandler StateChanged;

		public string Id
		{
			get
			{
				return this.id;
			}
		}

		public int Ordinal
		{
			get
			{
				return this.ordinal;
			}
		}

		public string Title
		{
			get
			{
				return this.title;
			}
		}

		public DateTime Added
		{
			get
			{
				return this.added;
			}
		}

		public Uri Location
		{
			get
			{
				return this.location;
			}
		}

		/// <summary>
		/// Synchronized locks the instance for the whole call, so these list methods never run at
		/// the same time on one entry.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddLinks(string[] links)
		{
			foreach (string link in links)
			{
				// Duplicates within the incoming array are dropped too. Contains is a linear scan,
				// so adding 5 links to a list of 20 costs up to 100 comparisons.
				if (this.links.Contains(link) == false)
				{
					this.links.Add(link);
				}
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void PromoteLink(string link, Resource source)
		{
			// The source is added even if the link was not in the list.
			this.links.Remove(link);
			this.sources.Add(source);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public string[] GetLinks()
		{
			// Returns a copy, so callers can loop over it while other threads add or promote
			// links.
			return this.links.ToArray();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public Resource[] GetSources()
		{
			return this.sources.ToArray();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public DataSize GetTotalSize()
		{
			// With no sources, the result stays DataSize.Zero.
			DataSize result = DataSize.Zero;
			foreach (Resource source in this.sources)
			{
				result += source.Size;
			}
			return result;
		}

		public Uri Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		public ProviderInfo Provider
		{
			get
			{
				return this.provider;
			}
			set
			{
				this.provider = value;
			}
		}

		/// <summary>
		/// Flags are combined with |=; the setter is not synchronized and raises StateChanged.
		/// </summary>
		public FilesTubeEntryState State
		{
			get
			{
				return this.state;
			}
			set
			{
				this.state = value;
				EventHandler handler = StateChanged;
				if (handler != null) handler(this, EventArgs.Empty);
			}
		}

		public bool IsBeingAnalyzed()
		{
			// Tests only the Analyzing bit; other flags may be set alongside it.
			return (this.state & FilesTubeEntryState.Analyzing) == FilesTubeEntryState.Analyzing;
		}

		public bool HasFilesKnown()
		{
			return (this.state & FilesTubeEntryState.Files) == FilesTubeEntryState.Files;
		}

		public override int GetHashCode()
		{
			// Kept consistent with Equals: two entries with the same Id but different titles hash
			// and compare as equal.
			return this.id.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var other = obj as FilesTubeEntry;
			return other != null &&
				this.Id == other.Id;
		}
	}
}
