using System;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// The links a site gives for an uploaded file.
	/// </summary>
	public sealed class UploadResult
	{
		private readonly Uri downloadLink;
		private readonly Uri deleteLink;

		public UploadResult(Uri downloadLink, Uri deleteLink)
		{
			this.downloadLink = downloadLink;
			this.deleteLink = deleteLink;
		}

		public Uri DownloadLink
		{
			get { return downloadLink; }
		}

		public Uri DeleteLink
		{
			get { return deleteLink; }
		}
	}
}
