using System;

namespace Draridex.Commons.Downloader.Scheduler
{
    public interface ITaskSchedulerInfo
    {
        /// <summary>
        /// True if any of the given tasks is currently running.
        /// </summary>
        bool IsAnyWorking(ITaskInfo[] tasks);
        ITaskInfo[] GetTasks(Guid family);
        TaskStatusInfo GetStatus(ITaskInfo task);
    }

    /// <summary>
    /// Flags that select which family groupings an algorithm applies to.
    /// </summary>
    [Flags]
    public enum TaskSchedulerAlgorithmScope
    {
        None = 0,
        TaskFamily = 0x1,
        IsolationFamily = 0x2
    }

    public interface ITaskSchedulerAlgorithmInfo
    {
        Guid Id { get; }
        string Name { get; }
        /// <summary>
        /// Width and the value returned by Calculate mean whatever the scheduler's ordering logic
        /// makes of them.
        /// </summary>
        int Width { get; }
        TaskSchedulerAlgorithmScope Scope { get; }
    }

    public interface ITaskSchedulerAlgorithmProvider<TTask> where TTask : ITaskInfo
    {
        ITaskSchedulerAlgorithm<TTask>[] GetAlgorithms(TaskSchedulerAlgorithmScope scope);
    }

    public interface ITaskSchedulerAlgorithm<TTask> : ITaskSchedulerAlgorithmInfo where TTask : ITaskInfo
    {
        /// <summary>
        /// Scores one task relative to the set it is being compared with.
        /// </summary>
        long Calculate(TTask[] tasks, TTask task);
    }
}
