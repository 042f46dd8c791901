/*
 * Lists the task scheduler algorithms and file hosting providers that are available to choose
 * from.
 */
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Engine
{
	public interface IDeploymentInfo
	{
		ITaskSchedulerAlgorithmInfo[] GetAvailableTaskSchedulerAlgorithms();
		IHostingInfo[] GetAvailableFileHostingProviders();
	}
}
