using System.Linq;
using MDownloader.Engine.Common;
using Draridex.Commons.Downloader.Scheduler;
using TaskStatus = Draridex.Commons.Downloader.Scheduler.TaskStatus;

namespace Html.Downloader.Engine.Impl
{
    internal sealed class StatusCalculator
    {
        private readonly ITaskSchedulerInfo taskScheduler;

        public StatusCalculator(ITaskSchedulerInfo taskScheduler)
        {
            this.taskScheduler = taskScheduler;
        }

        public DownloadStatus CalculateStatus(DownloadItem item)
        {
            // The completion check is skipped for names ending in ".md". EndsWith here is case-
            // and culture-sensitive.
            if (item.Size.Mode == DataSizeMode.Known && !item.Output.Filename.EndsWith(".md"))
                if (item.Output.IsCompleted(item.Size.GetBytes().Value)) return DownloadStatus.Completed;

            if (item.GetSources().Any())
            {
                // Reports NoResources only when every source is exhausted and at least one of them
                // failed.
                if (item.GetSources().All(x => x.Status == ResourceStatus.ProviderFailed || x.Status == ResourceStatus.NoRemaining))
                    if (item.GetSources().Any(x => x.Status == ResourceStatus.ProviderFailed)) return DownloadStatus.NoResources;
            }
            // With no sources, All is true, so an item without sources reports Damaged. It also
            // catches sources that all ran out with none failed, which falls through from the
            // check above.
            if (item.GetSources().All(x => x.Status == ResourceStatus.NoRemaining)) return DownloadStatus.Damaged;
            
            var foundQueued = false;

            foreach (var link in item.GetSources())
            {
                var downloadTasks = item.GetTasks(link);

                // Tasks the scheduler returns no status for are dropped.
                var statusInfo = downloadTasks.Select(x => taskScheduler.GetStatus(x)).
                    Where(x => x != null).ToArray();

                if (statusInfo.Any())
                {
                    // The first failed task returns at once, so later sources are never examined.
                    if (statusInfo.Any(x => x.Status == TaskStatus.Failed)) return DownloadStatus.TaskableFailed;
                }

                if (downloadTasks.Any()) foundQueued = true;
            }

            return foundQueued ? DownloadStatus.Downloading : DownloadStatus.Waiting;
        }

        public UploadStatus CalculateStatus(UploadItem item)
        {
            var links = item.GetLinks();
            var tasks = item.GetTasks();

            var taskInfos = tasks.Select(x => taskScheduler.GetStatus(x)).Where(x => x != null).ToArray();

            if (taskInfos.Any())
            {
                if (taskInfos.Any(x => x.Status == TaskStatus.Failed)) return UploadStatus.Damaged;
            }

            if (tasks.Any()) return UploadStatus.Uploading;
            // With no tasks and no links, this reports Uploaded.
            if (links.All(x => x.Download != null)) return UploadStatus.Uploaded;

            return UploadStatus.Waiting;
        }
    }
}
