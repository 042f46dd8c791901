/*
 * Exception type that adds nothing to its base downloader exception.
 */
using System;

namespace Html.Downloader.Engine.Exceptions
{
	[Serializable]
	public sealed class UserlessModeException : Draridex.Commons.Downloader.Exceptions.DownloaderException
	{
		public UserlessModeException()
		{
		}
	}
}
