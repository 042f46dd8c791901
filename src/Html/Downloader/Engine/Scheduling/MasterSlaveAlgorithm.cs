/*
 * Scheduling rule that gives some large content downloads the value 2, or 1 while their item is
 * already downloading, and every other task 3. Width, Scope, Name and a fixed Id describe the rule
 * to the scheduler.
 */
using System;
using System.Linq;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Engine.Common;
using MDownloader.Hostings.Common;
using Html.Downloader.Engine.Tasks;

namespace Html.Downloader.Engine.Scheduling
{
	internal sealed class MasterSlaveAlgorithm : ITaskSchedulerAlgorithm<TaskBase>, ITaskSchedulerAlgorithmInfo
	{
		public Int64 Calculate(TaskBase[] tasks, TaskBase task)
		{
			if (task is DownloadContentTask)
			{
				var downloadTask = task as DownloadContentTask;
				Boolean isMegauploadCase = downloadTask.IsolationFamily == ProviderInfo.Megaupload || downloadTask.IsolationFamily == ProviderInfo.Uploading;
				Boolean isRapidshareCase = downloadTask.IsolationFamily == ProviderInfo.Rapidshare;
				if (isMegauploadCase || isRapidshareCase)
				{
					var tagged = task as ITagged<DownloadItem>;
					DownloadItem item = tagged.Tag;
					Int64 ? itemSize = item.Size.GetBytes();
					// Only items of known size above 40 * 1024 * 1024 bytes enter here. For
					// example, a 50 MiB item in the isMegauploadCase group, with a working source
					// of the other provider and no ending written, gets 2, or 1 while downloading.
					if ((itemSize != null) && (itemSize > 40 * 1024 * 1024))
					{
						Boolean has_free_rapidshare_resource = item.GetSources()
							.Any(x => x.Status == ResourceStatus.Working && x.Provider == ProviderInfo.Rapidshare);
						if (isMegauploadCase)
						{
							if (has_free_rapidshare_resource && !item.Output.HasEnding(itemSize.Value))
							{
								Int32 penalty = item.IsDownloading() ? 1 : 0;
								return 2 - penalty;
							}
						}
					}
					// This check needs only a known size, not the 40 MiB bound; such a task gets 2
					// or 1 once its output has the ending.
					if (isRapidshareCase && itemSize != null && item.Output.HasEnding(itemSize.Value))
					{
						Int32 penalty = item.IsDownloading() ? 1 : 0;
						return 2 - penalty;
					}
				}
			}
			return 3;
		}
		public Guid Id
		{
			get
			{
				return new Guid("{195CC65D-2DB4-4AE8-AFB0-C1E881D5DC12}");
			}
		}
		public String Name
		{
			get
			{
				return "Master/Slave";
			}
		}
		public Int32 Width
		{
			get
			{
				return 2;
			}
		}
		public TaskSchedulerAlgorithmScope Scope
		{
			get
			{
				return TaskSchedulerAlgorithmScope.TaskFamily | TaskSchedulerAlgorithmScope.IsolationFamily;
			}
		}
	}
}
