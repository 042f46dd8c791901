/*
 * Uploads one local file of an upload item to one upload point, and stores the returned download
 * and delete links on the item's link record for that file and point. OnExecute wraps the file in
 * a Target whose stream CreateStream opens only when the gateway asks for data; reading that
 * stream raises the link's Progress by the bytes read. Retries, postponement and cancellation come
 * from UploadTaskBase.Execute, which calls OnExecute and the logging hooks overridden here.
 */
using System;
using System.IO;
using Html.Downloader.Properties;
using MDownloader.Engine;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Logging;
using MDownloader.Hostings.Common;
using PostponeException = MDownloader.Hostings.Exceptions.PostponeException;
using MDownloader.Hostings.Exceptions;
using UploadResult = MDownloader.Hostings.Common.UploadResult;
using UploadSpecification = MDownloader.Hostings.Common.UploadSpecification;
using Draridex.Commons.Extensions;
using TaskPriority = Draridex.Commons.Downloader.Scheduler.TaskPriority;

namespace Html.Downloader.Engine.Tasks
{
	internal sealed class UploadContentTask : UploadTaskBase, ITagged<MDownloader.Engine.Common.UploadFile>, ITagged<UploadItemPoint>
	{
		private static readonly Guid UploadId = new Guid("{3CA76E6F-03C0-407f-A0D4-8E95CBCC2014}");
		/// <summary>
		/// A per-task id used only in the log tag, so log lines from separate tasks for the same
		/// file can be told apart.
		/// </summary>
		private readonly Guid id;
		private readonly MDownloader.Engine.Common.UploadFile file;
		private readonly UploadItemPoint point;
		private readonly UploadItemLink link;
		private readonly IHostingInfo provider;
		private readonly LogSource tag;

		public UploadContentTask(UploadItem item, MDownloader.Engine.Common.UploadFile file, UploadItemPoint point, IHostingInfo provider)
			: base(TaskPriority.Low, item)
		{
			this.id = Guid.NewGuid();
			this.file = file;
			this.point = point;
			this.provider = provider;
			// The link record for this file and point pair is looked up once here; OnExecute later
			// writes progress and result links to it.
			this.link = this.item.GetLink(file, point);

			// Log lines are tagged with the provider, item, file and this task's own id.
			this.tag = Source.Tag(
				new LogTag(this.provider.Id.ToString(), this.provider.Name),
				new LogTag(this.item.Id.ToString(), this.item.Name),
				new LogTag(this.file.Id.ToString(), this.file.Name),
				new LogTag(this.id.ToString(), "Task: Upload file"));
		}

		protected override string GetTaskName()
		{
			return "Upload file";
		}

		/// <summary>
		/// Overrides the base class's Guid.Empty with the item id, so the family that
		/// UploadTaskBase.Execute postpones on a protocol error is this item's id.
		/// </summary>
		protected override Guid GetIsolationFamily()
		{
			return this.item.Id;
		}

		protected override void OnStarting(IDownloaderCallback environment)
		{
			environment.Log(this.tag, LogLevel.Info, string.Format("Uploading data to '{0}'; file='{1}'...", this.provider.Name, this.file.Name));
		}

		protected override void OnComplete(IDownloaderCallback environment)
		{
			environment.Log(this.tag, LogLevel.Info, string.Format("Uploading data to '{0}'; file='{1}' completed.", this.provider.Name, this.file.Name));
		}

		protected override void OnPostponed(IDownloaderCallback environment, TimeSpan period)
		{
			environment.Log(this.tag, LogLevel.Info, string.Format("Uploading data to '{0}'; file='{1}' was postponed for {2} seconds.", this.provider.Name, this.file.Name, period.TotalSeconds));
		}

		protected override void OnAbort(IDownloaderCallback environment)
		{
			environment.Log(this.tag, LogLevel.Info, string.Format("Uploading data to '{0}'; file='{1}' was aborted.", this.provider.Name, this.file.Name));
		}

		protected override void OnFailure(IDownloaderCallback environment, Exception ex)
		{
			environment.Log(this.tag, LogLevel.Info, string.Format("Uploading data to '{0}'; file='{1}' failed. Reason: '{2}'.", this.provider.Name, this.file.Name, ex.Message),
				new LogAttachment("Exception", System.Text.Encoding.UTF8.GetBytes(ex.StackTrace), "txt"));
		}

		protected override void OnCancelled(IDownloaderCallback environment, Exception ex, int trials)
		{
			environment.Log(this.tag, LogLevel.Info, string.Format("Uploading data to '{0}'; file='{1}' failed. Reason: To many errors encountered.", this.provider.Name, this.file.Name, trials));
		}

		protected override void OnAuthenticationFailure(IDownloaderCallback environment, string username)
		{
			environment.Log(this.tag, LogLevel.Info, string.Format("Uploading data to '{0}'; file='{1}' failed. Reason: Can't log in as '{2}'.", this.provider.Name, this.file.Name, username));
		}

		protected override void OnExecute(IDownloaderCallback environment)
		{
			try
			{
				IHostingsService gateway = environment.GetGateway();
				// Size is the file's size in bytes, and Provider and Account come from the upload
				// point. DataFactory defers opening the file until the gateway calls
				// OpenDataStream.
				var target = new Target
				{
					Id = this.item.Id,
					Name = this.file.Name,
					Description = this.item.Name,
					Size = this.file.Size.GetBytes().Value,
					Provider = this.point.Provider,
					Account = this.point.Account,
					DataFactory = () => CreateStream()
				};

				// Progress restarts at zero so that the byte counting from CreateStream begins
				// fresh for this attempt.
				this.link.Progress = 0;

				UploadResult result = gateway.UploadData(target, new UploadSpecification(null));

				// The links are stored only when UploadData returns normally.
				this.link.Download = result.DownloadLink;
				this.link.Delete = result.DeleteLink;
			}
			catch
			{
				// On any failure, Progress is reset to zero and the exception rethrown, leaving
				// the retry decision to UploadTaskBase.Execute.
				this.link.Progress = 0;
				throw;
			}
		}

		/// <summary>
		/// Opens the file read-only while letting other readers share it, and wraps it so each read
		/// adds its byte count to the link's Progress. An IOException from File.Open
		/// (FileNotFoundException is one) reaches Execute's IOException branch: the task is
		/// postponed one minute and no trial is counted.
		/// </summary>
		private Stream CreateStream()
		{
			Stream original = File.Open(this.file.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
			MonitoredStream output = original.Monitor();

			output.DataRead += (sender, args) => this.link.Progress += args.Bytes;

			return output;
		}

		/// <summary>
		/// An adapter that hands the gateway the item id, the file name and size, the item name as
		/// description, the destination provider and account, and a factory for the content stream.
		/// </summary>
		private sealed class Target : IUploadable, IIdentifiable
		{
			public Guid Id { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }
			public long Size { get; set; }
			public Guid Provider { get; set; }
			public Guid Account { get; set; }
			public Func<Stream> DataFactory { get; set; }

			/// <summary>
			/// Calls DataFactory anew, so every call opens a new file stream with its own progress
			/// handler.
			/// </summary>
			public Stream OpenDataStream()
			{
				return DataFactory();
			}
		}

		/// <summary>
		/// Exposes the uploaded file and, below, the upload point as this task's tags.
		/// </summary>
		MDownloader.Engine.Common.UploadFile ITagged<MDownloader.Engine.Common.UploadFile>.Tag
		{
			get { return this.file; }
		}

		UploadItemPoint ITagged<UploadItemPoint>.Tag
		{
			get { return this.point; }
		}
	}
}
