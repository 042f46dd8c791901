/*
 * Base for scheduler tasks. Subclasses supply the name, importance, isolation and family
 * identifiers through abstract getters, and the public properties forward to them on every read.
 * Priority is kept in a field so it can be changed after construction.
 */
using System;
using Draridex.Commons.Analytics;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Logging;

namespace Html.Downloader.Engine.Tasks
{
  internal abstract class TaskBase : ITask<IDownloaderCallback>, ITaskInfo
  {
    /// <summary>
    /// Set by the constructor, replaced by ChangePriority and read through GetPriority.
    /// </summary>
    private TaskPriority priority;

    public static readonly LogSource Source = new LogSource("TASK", "Task");

    protected abstract string GetTaskName();
    protected abstract TaskImportance GetImportance();
    protected abstract TaskIsolation GetIsolation();
    protected abstract Guid GetTaskFamily();
    protected abstract Guid GetIsolationFamily();
    public abstract void Execute(IDownloaderCallback environment, ITaskSchedulerContext scheduler);

    protected TaskBase(TaskPriority priority)
    {
      this.priority = priority;
    }

    public void ChangePriority(TaskPriority priority)
    {
      this.priority = priority;
    }

    /// <summary>
    /// Provider is the same value as IsolationFamily.
    /// </summary>
    public Guid Provider { get { return IsolationFamily; } }
    public IAnalyticsService Analytics { get; set; }

    /// <summary>
    /// A subclass that overrides this can ignore the stored field, and then ChangePriority has no
    /// visible effect.
    /// </summary>
    protected virtual TaskPriority GetPriority()
    { return priority; }

    public string Name { get { return GetTaskName(); } }
    public TaskImportance Importance { get { return GetImportance(); } }
    public TaskPriority Priority { get { return GetPriority(); } }
    public TaskIsolation IsolationLevel { get { return GetIsolation(); } }
    public Guid TaskFamily { get { return GetTaskFamily(); } }
    public Guid IsolationFamily { get { return GetIsolationFamily(); } }
  }
}
