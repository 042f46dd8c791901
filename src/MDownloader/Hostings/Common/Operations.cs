using System;

namespace MDownloader.Hostings.Common
{
	/// <summary>
	/// What a provider can do; the engine creates a task kind only for providers with its flag.
	/// </summary>
	[Flags]
	public enum Operations
	{
		None = 0,
		GetResourceMetadata = 1,
		DownloadContent = 2,
		DownloadViaProxyContent = 4,
		Resuming = 8,
		GetExternalLinks = 16,
		UploadContent = 32,
		Configurable = 64
	}

	/// <summary>
	/// Older name of the download flag, kept for the scheduling algorithms.
	/// </summary>
	public static class CreationOperation
	{
		public const Operations Download = Operations.DownloadContent;
	}

	/// <summary>
	/// Older name of the upload flag, kept for the upload dialog.
	/// </summary>
	public static class HostingOperation
	{
		public const Operations BasicUpload = Operations.UploadContent;
	}

	public static class OperationsExtensions
	{
		public static bool IsResumingSupported(this Operations operations)
		{
			return (operations & Operations.Resuming) == Operations.Resuming;
		}

		public static bool IsConfigurable(this Operations operations)
		{
			return (operations & Operations.Configurable) == Operations.Configurable;
		}
	}
}
