/*
 * Describes one upload as an immutable snapshot on top of the shared entry base. It holds status,
 * total size, the local files, the provider accounts they go to, and the links connecting them.
 */
using System;
using System.Linq;

namespace MDownloader.Engine.Common {
	public sealed class UploadEntry : Entry {
		private readonly UploadStatus status;
		private readonly DataSize size;
		private readonly UploadFile[] files;
		private readonly UploadPoint[] points;
		private readonly UploadLink[] links;

		public UploadEntry(
			Guid id,
			string name,
			int index,
			UploadStatus status,
			DataSize size,
			UploadFile[] files,
			UploadPoint[] points,
			UploadLink[] links,
			Func<Progress> progressFactory,
			Func<Speed> speedFactory,
			Func<Estimate> estimateFactory)
			: base(id, name, index, progressFactory, speedFactory, estimateFactory) {
			this.status = status;
			this.size = size;
			this.files = files;
			this.points = points;
			this.links = links;
		}

		public UploadStatus Status { get { return this.status; } }
		public DataSize Size { get { return this.size; } }

		/// <summary>
		/// Returns the stored array itself rather than a copy, as GetPoints and GetLinks also do.
		/// </summary>
		public UploadFile[] GetFiles() {
			return this.files;
		}

		public UploadPoint[] GetPoints() {
			return this.points;
		}

		public UploadLink[] GetLinks() {
			return this.links;
		}

		/// <summary>
		/// Starting requires a stopped status and at least one link; files or points alone are not
		/// enough.
		/// </summary>
		public override bool CanBeStarted() {
			return this.status == UploadStatus.Stopped && this.links.Any();
		}

		/// <summary>
		/// Only queued or working uploads can be stopped; exporting ones cannot.
		/// </summary>
		public override bool CanBeStopped() {
			return this.status == UploadStatus.Queued || this.status == UploadStatus.Working;
		}

		public override bool IsFinished() {
			return this.Status == UploadStatus.Finished;
		}
	}
}
