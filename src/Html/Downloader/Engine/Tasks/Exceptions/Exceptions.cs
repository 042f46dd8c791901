/*
 * Marker exceptions for DownloadTaskBase.Execute, which postpones a task on the first and cancels
 * it on the second.
 */
using System;

namespace Html.Downloader.Engine.Tasks.Exceptions
{
	[Serializable]
	internal sealed class ResumptionRequiredException : ApplicationException
	{
		public ResumptionRequiredException()
		{
		}
		public Boolean CanBeResumed
		{
			get;
			set;
		}
	}
	[Serializable]
	internal sealed class IncompatibleSourceException : ApplicationException
	{
		public IncompatibleSourceException()
		{
		}
	}
}
