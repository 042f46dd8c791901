/*
 * Gives the scheduler a one-bit score for each task family, taken from the download item the task
 * carries and that item's IsDownloading check.
 */
using System;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Scheduling
{
	/// <summary>
	/// Scores 1 for an item that is downloading or has no tag, otherwise 0; one bit wide.
	/// </summary>
	internal sealed class WorkingSchedulerAlgorithm : ITaskSchedulerAlgorithm<TaskBase>, ITaskSchedulerAlgorithmInfo
	{
		public long Calculate(TaskBase[] tasks, TaskBase task)
		{
			// Only tasks that implement ITagged<DownloadItem> carry an item; for any other task
			// the cast yields null.
			var tagged = task as ITagged<DownloadItem>;
			if (tagged == null || tagged.Tag == null)
				return 1;

			return tagged.Tag.IsDownloading() ? 1 : 0;
		}

		public Guid Id
		{
			get { return new Guid("{ECFBDD3E-B352-4564-8F5D-EB6600373790}"); }
		}

		public string Name
		{
			get { return "Working"; }
		}

		public int Width
		{
			// One bit holds both possible scores, 0 and 1.
			get { return 1; }
		}

		public TaskSchedulerAlgorithmScope Scope
		{
			get { return TaskSchedulerAlgorithmScope.TaskFamily; }
		}
	}
}
