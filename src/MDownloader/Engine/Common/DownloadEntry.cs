/*
 * Describes one download as an immutable snapshot: destination, origin, size, providers, priority,
 * status, the resources it can be fetched from, and flag bits. It extends the shared entry base,
 * which supplies id-based equality and live progress, speed and estimate values, and it adds a
 * timestamp. The start, stop and finished checks derive allowed actions from the status, plus the
 * resource list for starting.
 */
using System;
using System.Linq;

using Draridex.Commons;

namespace MDownloader.Engine.Common {
	public sealed class DownloadEntry : Entry, IStamped<DateTime> {
		private readonly DateTime stamp;
		private readonly string destination;
		private readonly string origin;
		private readonly DataSize size;
		private readonly ProviderInfo[] providers;
		private readonly DownloadPriority priority;
		private readonly DownloadStatus status;
		private readonly Resource[] resources;
		private readonly DownloadEntryFlag flags;

		public DownloadEntry(
			Guid id,
			DateTime stamp,
			string name,
			int index,
			string destination,
			string origin,
			DataSize size,
			ProviderInfo[] providers,
			DownloadPriority priority,
			DownloadStatus status,
			Resource[] resources,
			DownloadEntryFlag flags,
			Func<Progress> progressFactory,
			Func<Speed> speedFactory,
			Func<Estimate> estimateFactory)
			: base(id, name, index, progressFactory, speedFactory, estimateFactory) {
			this.stamp = stamp;
			this.destination = destination;
			this.origin = origin;
			this.size = size;
			this.providers = providers;
			this.priority = priority;
			this.status = status;
			this.resources = resources;
			this.flags = flags;
		}

		public string Destination { get { return this.destination; } }
		public string Origin { get { return this.origin; } }
		public DataSize Size { get { return this.size; } }
		public ProviderInfo[] Providers { get { return this.providers; } }
		public DownloadPriority Priority { get { return this.priority; } }
		public DownloadStatus Status { get { return this.status; } }
		public Resource[] Resources { get { return this.resources; } }

		/// <summary>
		/// Starting needs both a stopped status and at least one resource; a stopped entry with an
		/// empty resource array cannot start.
		/// </summary>
		public override bool CanBeStarted() {
			return this.status == DownloadStatus.Stopped && this.resources.Any();
		}

		/// <summary>
		/// Only queued or downloading entries can be stopped; stopped, finished, failed and removed
		/// ones cannot.
		/// </summary>
		public override bool CanBeStopped() {
			return this.status == DownloadStatus.Queued || this.status == DownloadStatus.Downloading;
		}

		public override bool IsFinished() {
			return this.Status == DownloadStatus.Finished;
		}

		public bool IsDownloading() {
			 return this.status == DownloadStatus.Downloading;
		}

		/// <summary>
		/// Tests a single bit of the flag set, so other set bits do not affect the result.
		/// </summary>
		public bool IsProtectedByPassword() {
			return (this.flags & DownloadEntryFlag.Protected) == DownloadEntryFlag.Protected;
		}

		public bool IsSuspectedBeingFake() {
			return ((this.flags & DownloadEntryFlag.Suspected) == DownloadEntryFlag.Suspected);
		}

		public DateTime Stamp { get { return this.stamp; } }
	}
}
