/*
 * Ties one uploaded file to one upload point, a provider and account pair, together with the
 * resulting Uri and its status. This lets an upload entry report one link per file and
 * destination.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class UploadLink {
		private readonly Guid id;
		private readonly Uri value;
		private readonly UploadFile file;
		private readonly UploadPoint point;
		private readonly UploadLinkStatus status;

		public UploadLink(Guid id, Uri value, UploadFile file, UploadPoint point, UploadLinkStatus status) {
			this.id = id;
			this.value = value;
			this.file = file;
			this.point = point;
			this.status = status;
		}

		public Guid Id { get { return id; } }
		public Uri Value { get { return value; } }
		public UploadFile File { get { return file; } }
		public UploadPoint Point { get { return point; } }
		public UploadLinkStatus Status { get { return status; } }
	}
}
