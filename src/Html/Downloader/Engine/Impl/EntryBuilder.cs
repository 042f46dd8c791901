/*
 * Turns engine download and upload items into display entries by joining their provider, account,
 * file and link data with the hosting service's available providers and accounts. Entries carry
 * lambdas for progress, speed and estimate, so those values are recomputed on each call. Speed and
 * estimate average the item's tagged history over the last 30 seconds. Details also add scheduler
 * task states and classification results.
 */
using System;
using System.Linq;
using Html.Downloader.Engine.Classifying;
using Draridex.Commons.Downloader;
using MDownloader.Hostings.Common;
using MDownloader.Hostings;
using MDownloader.Engine.Common;
using Draridex.Commons.IoC;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Downloader.History;
using TaskPriority = MDownloader.Engine.Common.TaskPriority;

namespace Html.Downloader.Engine.Impl
{
  internal sealed class EntryBuilder
  {
    private readonly IClassificationService classificator;
    private readonly IHistoryBrowser history;
    private readonly IHostingsService hostings;
    private readonly ITaskSchedulerInfo taskScheduler;

    /// <summary>
    /// The three services are resolved once here, while the task scheduler is passed in directly.
    /// </summary>
    public EntryBuilder(IServiceContainer container, ITaskSchedulerInfo taskScheduler)
    {
      classificator = container.GetService<IClassificationService>();
      history = container.GetService<IHistoryBrowser>();
      hostings = container.GetService<IHostingsService>();
      this.taskScheduler = taskScheduler;
    }

    public DownloadEntry BuildEntry(DownloadItem item)
    {
      // Join is an inner join, so provider ids with no matching available hosting are dropped, and
      // the result follows the item's provider order.
      var mappedProviders = item
        .GetProviders()
        .Join(hostings.GetAvailableProviders(), provider => provider, hosting => hosting.Id, (provider, hosting) => new ProviderInfo(hosting.Id, hosting.Name, GetFlags(hosting)));

      var mappedResources = item.GetSources().Select(
        resource => new Resource(resource.Id, resource.Provider, resource.Name, resource.Size, resource.Location, resource.Status));

      // The last three arguments capture the item, so progress, speed and estimate reflect its
      // state when invoked, not when the entry is built.
      return new DownloadEntry(item.Id, item.Stamp, item.Name, item.Index, item.Output.Filename,
        item.Origin.Name, item.Size, mappedProviders.ToArray(),
        item.Priority, item.Status, mappedResources.ToArray(), GetFlags(item),
        () => GetProgress(item), () => GetSpeed(item), () => GetEstimate(item));
    }

    public UploadEntry BuildEntry(UploadItem item)
    {
      DataSize size = new DataSize(DataSizeMode.Exact, item.Size);

      // Points whose provider is not available are dropped; a point whose account id matches no
      // available account still appears, with a "[Removed]" account and Guid.Empty.
      var points = item.GetPoints()
        .Join(hostings.GetAvailableProviders(), point => point.Provider, hosting => hosting.Id, (point, hosting) => new { point, hosting })
        .Select(e => new { e, account = hostings.GetAvailableAccounts(e.hosting).FirstOrDefault(x => x.Id == e.point.Account) })
        .Select(e => new {e, accountInfo=e.account == null ? new MDownloader.Engine.Common.AccountInfo(Guid.Empty, "[Removed]") : new MDownloader.Engine.Common.AccountInfo(e.account.Id, e.account.Login) })
        .Select(e => new UploadPoint(
          e.e.e.point.Id,
          new ProviderInfo(e.e.e.hosting.Id, e.e.e.hosting.Name, GetFlags(e.e.e.hosting)),
          e.accountInfo
        ));

      // Materializing here keeps the account lookups from running again, and the links joined
      // below refer to the same UploadPoint objects that the returned array holds.
      points = points.ToArray();

      // A link is kept only when both its file and its point are found, so links to dropped points
      // disappear.
      var links = item.GetLinks()
        .Join(item.GetFiles(), link => link.File, file => file.Id, (link, file) => new { link, file })
        .Join(points, e => e.link.Point, point => point.Id, (e, point) => new UploadLink(e.link.Id, e.link.Download, e.file, point, e.link.Status));

      return new UploadEntry(item.Id, item.Name, item.Index, item.Status, size, item.GetFiles(), points.ToArray(), links.ToArray(),
        () => GetProgress(item), () => GetSpeed(item), () => GetEstimate(item));
    }

    public DownloadEntryDetails BuildDetails(DownloadItem item)
    {
      var tasks = taskScheduler.GetTasks(item.Id);
      var classificators = classificator.GetClassificators();
      // One ProviderInfo is made per source, so a provider shared by several sources appears
      // several times.
      var hosting = item.GetSources().Select(source => new { source, hosting = hostings.GetProviderById(source.Provider) });
      var providers = hosting.Select(e => new ProviderInfo(e.hosting.Id, e.hosting.Name, GetFlags(e.hosting)));

      // Every task gets Guid.Empty, a null third argument and Normal priority; any scheduler
      // status other than Working is shown as Queued.
      var mappedTasks = tasks.Select(task => new {task, status=taskScheduler.GetStatus(task)}).Select(e => new { e, working = e.status.Status == Draridex.Commons.Downloader.Scheduler.TaskStatus.Working }).Select(e =>
        new TaskInfo(Guid.Empty, e.e.task.Name, null, e.working ? MDownloader.Engine.Common.TaskStatus.Working : MDownloader.Engine.Common.TaskStatus.Queued, TaskPriority.Normal));

      var mappedClassifications =
        classificator.Classify(item, classificators).Select(classification =>
          new {classification,
            entries= classification.GetEntries().Select(entry=>new MDownloader.Engine.Common.ClassificationEntry(entry.Name, entry.Value))
          }).Select(e => new MDownloader.Engine.Common.Classification(e.classification.Name, e.entries.ToArray()))
        ;

      return new DownloadEntryDetails(BuildEntry(item), mappedTasks.ToArray(), providers.ToArray(), mappedClassifications.ToArray());
    }

    /// <summary>
    /// Resumable is the only flag this method can set.
    /// </summary>
    private ProviderFlag GetFlags(IHostingInfo hosting)
    {
      ProviderFlag flag = ProviderFlag.None;

      if (hosting.Operations.IsResumingSupported())
        flag |= ProviderFlag.Resumable;

      return flag;
    }

    private DownloadEntryFlag GetFlags(DownloadItem item)
    {
      DownloadEntryFlag flag = DownloadEntryFlag.None;

      // A null IsProtected or IsSuspected counts as not set.
      bool? protected_ = item.IsProtected;
      if (protected_ == true && protected_.HasValue)
        flag |= DownloadEntryFlag.Protected;

      bool? suspected = item.IsSuspected;
      if (suspected == true && suspected.HasValue)
        flag |= DownloadEntryFlag.Suspected;

      return flag;
    }

    private Progress GetProgress(DownloadItem item)
    {
      // Each output part becomes one ProgressData holding its offset and progress.
      var parts = item.Output.GetParts().Select(data => new ProgressData(data.Offset, data.Progress));

      return new Progress(item.Size.GetBytes().Value, item.Status == DownloadStatus.Finished, parts.ToArray());
    }

    private Progress GetProgress(UploadItem item)
    {
      // Upload progress is a single part starting at offset 0, measured against WorkSize.
      return new Progress(item.WorkSize, item.Status == UploadStatus.Finished, new[] { new ProgressData(0, item.Progress) });
    }

    private Speed GetSpeed(DownloadItem item)
    {
      if (!item.IsDownloading())
        return Speed.Empty;

      // Speed is the sum of history values over 30 seconds divided by 30, truncated to whole
      // units; for example, 3,072,000 summed gives 102,400 per second.
      var h = history.Get(Constants.DownloadHistoryLineId, DateTime.Now.AddSeconds(-30), DateTime.Now, new[] { new HistoryTag(item.Id) });
      var total = h.Select(x => x.Value).Sum() / 30;

      return new Speed(total);
    }

    private Speed GetSpeed(UploadItem item)
    {
      if (!item.IsUploading())
        return Speed.Empty;

      var h = history.Get(Constants.UploadHistoryLineId, DateTime.Now.AddSeconds(-30), DateTime.Now, new[] { new HistoryTag(item.Id) });
      var total = h.Select(x => x.Value).Sum() / 30;

      return new Speed(total);
    }

    private Estimate GetEstimate(DownloadItem item)
    {
      long progress = item.Output.GetProgress();
      long total = item.Size.GetBytes().Value;
      long left = total - progress;

      // The history is read before the checks below, and the speed < 1024 test also rules out
      // division by zero. For example, a total of 10,000,000, progress of 4,000,000 and speed of
      // 100,000 give 6,000,000 / 100,000 = 60 seconds.
      var h = history.Get(Constants.DownloadHistoryLineId, DateTime.Now.AddSeconds(-30), DateTime.Now, new[] { new HistoryTag(item.Id) });
      long speed = h.Select(x => x.Value).Sum() / 30;

      if (!item.IsDownloading() || progress == 0 || speed < 1024)
        return Estimate.Empty;

      // Integer division truncates the result to whole seconds.
      TimeSpan time = TimeSpan.FromSeconds(left / speed);

      return new Estimate(time);
    }

    private Estimate GetEstimate(UploadItem item)
    {
      // The same rule applies as for downloads, but Progress and WorkSize come straight from the
      // item, and the upload history line is read.
      long progress = item.Progress;
      long total = item.WorkSize;
      long left = total - progress;

      var h = history.Get(Constants.UploadHistoryLineId, DateTime.Now.AddSeconds(-30), DateTime.Now, new[] { new HistoryTag(item.Id) });
      long speed = h.Select(x => x.Value).Sum() / 30;

      if (!item.IsUploading() || progress == 0 || speed < 1024)
        return Estimate.Empty;

      TimeSpan time = TimeSpan.FromSeconds(left / speed);

      return new Estimate(time);
    }
  }
}
