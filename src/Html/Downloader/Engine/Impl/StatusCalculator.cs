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
            if (item.Size.Mode == DataSizeMode.Exact && !item.Output.Filename.EndsWith(".md"))
                if (item.Output.IsCompleted(item.Size.GetBytes().Value)) return DownloadStatus.Finished;

            if (item.GetSources().Any())
            {
                // Reports Failed when every source is dead (not found or incompatible, as the
                // provider answered, or cancelled after too many trials) and at least one of them
                // was rejected by its provider.
                if (item.GetSources().All(x => x.Status == ResourceStatus.Removed || x.Status == ResourceStatus.Incompatible || x.Status == ResourceStatus.Cancelled))
                    if (item.GetSources().Any(x => x.Status == ResourceStatus.Removed || x.Status == ResourceStatus.Incompatible)) return DownloadStatus.Failed;
            }
            // With no sources, All is true, so an item without sources reports Failed. It also
            // catches sources that were all cancelled, which falls through from the check above.
            if (item.GetSources().All(x => x.Status == ResourceStatus.Cancelled)) return DownloadStatus.Failed;
            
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
                    if (statusInfo.Any(x => x.Status == TaskStatus.Failed)) return DownloadStatus.Failed;
                }

                if (downloadTasks.Any()) foundQueued = true;
            }

            return foundQueued ? DownloadStatus.Downloading : DownloadStatus.Stopped;
        }

        public UploadStatus CalculateStatus(UploadItem item)
        {
            var links = item.GetLinks();
            var tasks = item.GetTasks();

            var taskInfos = tasks.Select(x => taskScheduler.GetStatus(x)).Where(x => x != null).ToArray();

            if (taskInfos.Any())
            {
                if (taskInfos.Any(x => x.Status == TaskStatus.Failed)) return UploadStatus.Failed;
            }

            if (tasks.Any()) return UploadStatus.Working;
            // With no tasks and no links, this reports Uploaded.
            if (links.All(x => x.Download != null)) return UploadStatus.Finished;

            return UploadStatus.Stopped;
        }
    }
}
