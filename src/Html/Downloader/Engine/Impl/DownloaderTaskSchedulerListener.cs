/*
 * Turns the task scheduler's lifecycle events into item updates and engine events. The constructor
 * subscribes to all seven scheduler events, and each handler looks up the task from its info,
 * checks whether it is tagged with a DownloadItem, an UploadItem or both, updates that item's task
 * and provider bookkeeping and stamp, recomputes its status with StatusCalculator, and raises
 * engine events with a fresh entry from EntryBuilder. When a task carries both tags, both branches
 * run in turn. UpdateConfiguration has to be called before any download task starts or completes,
 * because CreateDestination and OnTaskCompleted read configuration.General and the field is null
 * until then.
 */
using System;
using System.IO;
using Html.Downloader.Engine.Configuring;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Downloader;
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine.Impl
{
  internal sealed class DownloaderTaskSchedulerListener : IEngineTaskSchedulerListener
  {
    /// <summary>
    /// Not readonly because UpdateConfiguration replaces it whenever the engine's configuration
    /// changes; handlers read whichever value is current.
    /// </summary>
    private Configuration configuration;
    private readonly ITaskScheduler<IDownloaderCallback, TaskBase> taskScheduler;
    private readonly IEngineEventsRaiser eventsRaiser;
    private readonly EntryBuilder entryBuilder;
    private readonly StatusCalculator statusCalculator;

    public DownloaderTaskSchedulerListener(ITaskScheduler<IDownloaderCallback, TaskBase> taskScheduler, IEngineEventsRaiser eventsRaiser, EntryBuilder entryBuilder)
    {
      this.taskScheduler = taskScheduler;
      this.eventsRaiser = eventsRaiser;
      this.entryBuilder = entryBuilder;
      // The calculator works over the same scheduler, so the statuses it returns reflect the tasks
      // the scheduler currently holds.
      statusCalculator = new StatusCalculator(taskScheduler);
      // Subscribing here means scheduler events reach this listener as soon as construction ends;
      // no handles are kept, so the subscriptions last as long as the scheduler does.
      InitializeTaskScheduler();
    }

    public void UpdateConfiguration(Configuration configuration)
    {
      this.configuration = configuration;
    }

    private void InitializeTaskScheduler()
    {
      // Each lambda drops the sender and unpacks the stamp and task info, plus the period or
      // reason where the event carries one.
      taskScheduler.TaskQueued += (sender, args) => OnTaskQueued(args.Stamp, args.Task);
      taskScheduler.TaskStarted += (sender, args) => OnTaskStarted(args.Stamp, args.Task);
      taskScheduler.TaskCompleted += (sender, args) => OnTaskCompleted(args.Stamp, args.Task);
      taskScheduler.TaskPostponed += (sender, args) => OnTaskPostponed(args.Stamp, args.Task, args.Period);
      taskScheduler.TaskCancelled += (sender, args) => OnTaskCancelled(args.Stamp, args.Task);
      taskScheduler.TaskAborted += (sender, args) => OnTaskAborted(args.Stamp, args.Task);
      taskScheduler.TaskFailed += (sender, args) => OnTaskFailed(args.Stamp, args.Task, args.Reason);
    }

    /// <summary>
    /// Builds the .md output path. An empty location falls back to the configured destination
    /// folder. Every invalid file-name character is replaced by "_", since splitting on them and
    /// joining with "_" turns "a/b" into "a_b". A non-empty folder is appended, capped at 229
    /// characters, and created if absent. The full path is cut to 249 characters before ".md" is
    /// added, so the result is at most 252 characters. With a folder, the directory part is at most
    /// 229 characters, so that cut only shortens the name. Any existing file at the path is
    /// deleted, so output starts from an empty file.
    /// </summary>
    private string CreateDestination(string location, string folder, string name)
    {
      var destinationDir = string.IsNullOrEmpty(location) ? configuration.General.GetDestinationFolder() : location;
      if (!string.IsNullOrEmpty(folder))
      {
        destinationDir = Path.Combine(destinationDir, string.Join("_", folder.Split(Path.GetInvalidFileNameChars())));
        if (destinationDir.Length >= 230)
        {
          destinationDir = destinationDir.Substring(0, 229);
        }
        if (!Directory.Exists(destinationDir))
        {
          Directory.CreateDirectory(destinationDir);
        }
      }

      var destination = Path.Combine(destinationDir, string.Join("_", name.Split(Path.GetInvalidFileNameChars())));
      if (destination.Length >= 250)
      {
        destination = destination.Substring(0, 249);
      }

      destination += ".md";
      if (File.Exists(destination))
      {
        File.Delete(destination);
      }

      return destination;
    }

    /// <summary>
    /// Queued downloads must be tagged with both a DownloadItem and an ItemResource, because the
    /// task is filed under its resource; a DownloadItem task without a resource tag raises nothing
    /// here.
    /// </summary>
    private void OnTaskQueued(DateTime stamp, ITaskInfo info)
    {
      var task = taskScheduler.GetTaskByInfo(info);
      var itemTagged = task as ITagged<DownloadItem>;
      var itemResourceTagged = task as ITagged<ItemResource>;
      var uploadItemTagged = task as ITagged<UploadItem>;
      var uploadFileTagged = task as ITagged<UploadFile>;
      var uploadItemPointTagged = task as ITagged<UploadItemPoint>;
      if (itemTagged != null && itemResourceTagged != null && itemTagged.Tag != null)
      {
        itemTagged.Tag.AddTask(itemResourceTagged.Tag, info);
        itemTagged.Tag.Stamp = stamp;
        itemTagged.Tag.Status = statusCalculator.CalculateStatus(itemTagged.Tag);
        eventsRaiser.OnItemQueued(entryBuilder.BuildEntry(itemTagged.Tag));
      }
      if (uploadItemTagged != null && uploadItemTagged.Tag != null)
      {
        // Uploads record the task against its UploadFile and UploadItemPoint tags together with
        // the info, and do not update the stamp.
        uploadItemTagged.Tag.AddTask(uploadFileTagged.Tag, uploadItemPointTagged.Tag, info);
        uploadItemTagged.Tag.Status = statusCalculator.CalculateStatus(uploadItemTagged.Tag);
        eventsRaiser.OnItemQueued(entryBuilder.BuildEntry(uploadItemTagged.Tag));
      }
    }

    private void OnTaskStarted(DateTime stamp, ITaskInfo info)
    {
      var task = taskScheduler.GetTaskByInfo(info);
      var itemTagged = task as ITagged<DownloadItem>;
      var uploadItemTagged = task as ITagged<UploadItem>;
      if (itemTagged != null && itemTagged.Tag != null)
      {
        // Locking Output makes the check and the set of the file name happen once when several
        // tasks of one item start together. The first task sets a path ending in ".md", and later
        // tasks see that name and keep it.
        lock (itemTagged.Tag.Output)
        {
          if (string.IsNullOrEmpty(itemTagged.Tag.Output.Filename) || !itemTagged.Tag.Output.Filename.EndsWith(".md"))
          {
            itemTagged.Tag.Output.SetFilename(this.CreateDestination(itemTagged.Tag.Location, itemTagged.Tag.Folder, itemTagged.Tag.Name));
          }
        }
        // The provider recorded here is removed again by the completed, postponed, cancelled,
        // aborted and failed handlers.
        itemTagged.Tag.AddProvider(task.Provider);
        itemTagged.Tag.Stamp = stamp;
        itemTagged.Tag.Status = statusCalculator.CalculateStatus(itemTagged.Tag);
        eventsRaiser.OnItemStarted(entryBuilder.BuildEntry(itemTagged.Tag));
      }
      if (uploadItemTagged != null && uploadItemTagged.Tag != null)
      {
        uploadItemTagged.Tag.Status = statusCalculator.CalculateStatus(uploadItemTagged.Tag);
        eventsRaiser.OnItemStarted(entryBuilder.BuildEntry(uploadItemTagged.Tag));
      }
    }

    private void OnTaskCompleted(DateTime stamp, ITaskInfo info)
    {
      var task = taskScheduler.GetTaskByInfo(info);
      var itemTagged = task as ITagged<DownloadItem>;
      var uploadItemTagged = task as ITagged<UploadItem>;
      if (itemTagged != null && itemTagged.Tag != null)
      {
        // Task and provider are removed before the status is recomputed, so the calculator no
        // longer counts this task as running.
        itemTagged.Tag.RemoveTask(info);
        itemTagged.Tag.RemoveProvider(task.Provider);
        itemTagged.Tag.Stamp = stamp;
        lock (itemTagged.Tag.Output)
        {
          // The output is checked against the item's full byte size, so an item split over several
          // tasks is only completed by the task that finishes the last part.
          if (itemTagged.Tag.Output.IsCompleted(itemTagged.Tag.Size.GetBytes().Value))
          {
            // CompleteAs receives the configured destination folder, so this step needs
            // UpdateConfiguration to have run first.
            itemTagged.Tag.Output.CompleteAs(configuration.General.GetDestinationFolder());
          }
        }
        itemTagged.Tag.Status = statusCalculator.CalculateStatus(itemTagged.Tag);
        // A completed download raises ItemFinished only once the whole item is finished, because
        // another task of the item may still be running. Uploads raise ItemFinished straight away.
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(itemTagged.Tag));
        if (itemTagged.Tag.Status == DownloadStatus.Finished)
        {
          eventsRaiser.OnItemFinished(entryBuilder.BuildEntry(itemTagged.Tag));
        }
      }
      if (uploadItemTagged != null && uploadItemTagged.Tag != null)
      {
        // The upload branch removes the task by passing the task object itself.
        uploadItemTagged.Tag.RemoveTask(task);
        uploadItemTagged.Tag.Status = statusCalculator.CalculateStatus(uploadItemTagged.Tag);
        eventsRaiser.OnItemFinished(entryBuilder.BuildEntry(uploadItemTagged.Tag));
      }
    }

    private void OnTaskPostponed(DateTime stamp, ITaskInfo info, TimeSpan period)
    {
      var task = taskScheduler.GetTaskByInfo(info);
      var itemTagged = task as ITagged<DownloadItem>;
      var uploadItemTagged = task as ITagged<UploadItem>;
      if (itemTagged != null && itemTagged.Tag != null)
      {
        // A postponed download drops only its provider and keeps its task, so the item still holds
        // the task while it waits for the given period.
        itemTagged.Tag.RemoveProvider(task.Provider);
        itemTagged.Tag.Stamp = stamp;
        itemTagged.Tag.Status = statusCalculator.CalculateStatus(itemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(itemTagged.Tag));
      }
      if (uploadItemTagged != null && uploadItemTagged.Tag != null)
      {
        uploadItemTagged.Tag.Status = statusCalculator.CalculateStatus(uploadItemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(uploadItemTagged.Tag));
      }
    }

    private void OnTaskCancelled(DateTime stamp, ITaskInfo info)
    {
      var task = taskScheduler.GetTaskByInfo(info);
      var itemTagged = task as ITagged<DownloadItem>;
      var uploadItemTagged = task as ITagged<UploadItem>;
      if (itemTagged != null && itemTagged.Tag != null)
      {
        itemTagged.Tag.RemoveTask(info);
        itemTagged.Tag.RemoveProvider(task.Provider);
        itemTagged.Tag.Stamp = stamp;
        itemTagged.Tag.Status = statusCalculator.CalculateStatus(itemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(itemTagged.Tag));
        // ItemFailed follows ItemChanged only when the recomputed status is Failed, so a cancel
        // that leaves the item in any other state raises only ItemChanged.
        if (itemTagged.Tag.Status == DownloadStatus.Failed)
        {
          eventsRaiser.OnItemFailed(entryBuilder.BuildEntry(itemTagged.Tag));
        }
      }
      if (uploadItemTagged != null && uploadItemTagged.Tag != null)
      {
        uploadItemTagged.Tag.RemoveTask(info);
        uploadItemTagged.Tag.Status = statusCalculator.CalculateStatus(uploadItemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(uploadItemTagged.Tag));
        if (uploadItemTagged.Tag.Status == UploadStatus.Failed)
        {
          eventsRaiser.OnItemFailed(entryBuilder.BuildEntry(uploadItemTagged.Tag));
        }
      }
    }

    private void OnTaskAborted(DateTime stamp, ITaskInfo info)
    {
      var task = taskScheduler.GetTaskByInfo(info);
      var itemTagged = task as ITagged<DownloadItem>;
      var uploadItemTagged = task as ITagged<UploadItem>;
      if (itemTagged != null && itemTagged.Tag != null)
      {
        itemTagged.Tag.RemoveTask(info);
        itemTagged.Tag.RemoveProvider(task.Provider);
        itemTagged.Tag.Stamp = stamp;
        itemTagged.Tag.Status = statusCalculator.CalculateStatus(itemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(itemTagged.Tag));
        // ItemStopped is raised once an abort leaves the item with no task running.
        if (itemTagged.Tag.Status == DownloadStatus.Stopped)
        {
          eventsRaiser.OnItemStopped(entryBuilder.BuildEntry(itemTagged.Tag));
        }
      }
      if (uploadItemTagged != null && uploadItemTagged.Tag != null)
      {
        uploadItemTagged.Tag.RemoveTask(info);
        uploadItemTagged.Tag.Status = statusCalculator.CalculateStatus(uploadItemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(uploadItemTagged.Tag));
        if (uploadItemTagged.Tag.Status == UploadStatus.Stopped)
        {
          eventsRaiser.OnItemStopped(entryBuilder.BuildEntry(uploadItemTagged.Tag));
        }
      }
    }

    /// <summary>
    /// A failed task raises only ItemChanged for either item kind; listeners learn the outcome from
    /// the status the calculator sets on the entry.
    /// </summary>
    private void OnTaskFailed(DateTime stamp, ITaskInfo info, Exception reason)
    {
      var task = taskScheduler.GetTaskByInfo(info);
      var itemTagged = task as ITagged<DownloadItem>;
      var uploadItemTagged = task as ITagged<UploadItem>;
      if (itemTagged != null && itemTagged.Tag != null)
      {
        itemTagged.Tag.RemoveTask(info);
        itemTagged.Tag.RemoveProvider(task.Provider);
        itemTagged.Tag.Stamp = stamp;
        itemTagged.Tag.Status = statusCalculator.CalculateStatus(itemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(itemTagged.Tag));
      }
      if (uploadItemTagged != null && uploadItemTagged.Tag != null)
      {
        uploadItemTagged.Tag.RemoveTask(info);
        uploadItemTagged.Tag.Status = statusCalculator.CalculateStatus(uploadItemTagged.Tag);
        eventsRaiser.OnItemChanged(entryBuilder.BuildEntry(uploadItemTagged.Tag));
      }
    }
  }
}
