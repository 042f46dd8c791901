/*
 * Scores a task by the Index of the DownloadItem tagged on it, so tasks follow item order, capped
 * to fit the 5-bit width.
 */
using System;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine.Scheduling
{
	internal sealed class IndexSchedulerAlgorithm : ITaskSchedulerAlgorithm<TaskBase>, ITaskSchedulerAlgorithmInfo
	{
		public Guid Id
		{
			get { return new Guid("{BE07CB31-BEF5-426d-9F34-F0F321344FC4}"); }
		}

		public string Name
		{
			get { return "User interface order"; }
		}

		public int Width
		{
			get { return 5; }
		}

		public TaskSchedulerAlgorithmScope Scope
		{
			get { return TaskSchedulerAlgorithmScope.TaskFamily; }
		}

		public long Calculate(TaskBase[] tasks, TaskBase task)
		{
			var tagged = task as ITagged<DownloadItem>;
			// Tasks with no DownloadItem tag score 31, the top of the 5-bit width, so they rank
			// with the largest indexes.
			if (tagged == null || tagged.Tag == null)
				return 31;

			// Index 3 scores 3; index 40 is capped to 31.
			return Math.Min(31, tagged.Tag.Index);
		}
	}
}
