using System;
using MDownloader.Aspects;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
	/// <summary>
	/// Holds one uploaded file's links and state. Id, File and Point are fixed at construction;
	/// links, progress and status are set freely by callers, each raising its event.
	/// </summary>
	internal sealed class UploadItemLink
	{
		private readonly Guid id;
		private readonly Guid file;
		private readonly Guid point;

		private Uri download;
		private Uri delete;
		private long progress;
		private UploadLinkStatus status;

		public UploadItemLink(Guid id, Guid file, Guid point)
		{
			this.id = id;
			this.file = file;
			this.point = point;
		}

		public event EventHandler DownloadChanged;
		public event EventHandler DeleteChanged;
		public event EventHandler ProgressChanged;
		public event EventHandler StatusChanged;

		public Guid Id
		{
			get { return id; }
		}

		public Guid File
		{
			get { return file; }
		}

		public Guid Point
		{
			get { return point; }
		}

		[NotifyChanged("DownloadChanged")]
		public Uri Download
		{
			get { return download; }
			set { download = value; }
		}

		[NotifyChanged("DeleteChanged")]
		public Uri Delete
		{
			get { return delete; }
			set { delete = value; }
		}

		[NotifyChanged("ProgressChanged")]
		public long Progress
		{
			get { return progress; }
			set { progress = value; }
		}

		[NotifyChanged("StatusChanged")]
		public UploadLinkStatus Status
		{
			get { return status; }
			set { status = value; }
		}
	}
}
