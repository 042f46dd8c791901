using System;

namespace Draridex.Commons.Downloader.Scheduler
{
    public interface ITaskScheduler<TEnvironmentContext, TTask> : ITaskSchedulerInfo
        where TEnvironmentContext : IEnvironmentContext
        where TTask : ITask<TEnvironmentContext>
    {
        event EventHandler<TaskEventArgs> TaskQueued;
        event EventHandler<TaskEventArgs> TaskStarted;
        event EventHandler<TaskPostponeEventArgs> TaskPostponed;
        event EventHandler<TaskEventArgs> TaskCancelled;
        event EventHandler<TaskEventArgs> TaskCompleted;
        event EventHandler<TaskEventArgs> TaskAborted;
        event EventHandler<TaskFailureEventArgs> TaskFailed;

        /// <summary>
        /// Queues tasks with no completion callback.
        /// </summary>
        void Register<TExTask>(params TExTask[] tasks) where TExTask : TTask;
        /// <summary>
        /// The callback's bool is its success flag; the extensions above ignore it.
        /// </summary>
        void Register<TExTask>(TExTask tasks, Action<TExTask, bool> onComplete) where TExTask : TTask;
        TTask GetTaskByInfo(ITaskInfo info);
        /// <summary>
        /// Returns the tasks it removed.
        /// </summary>
        TTask[] RemoveTasksByTaskFamily(Guid taskFamily);
        /// <summary>
        /// Starts whichever queued tasks the algorithms and concurrency limits allow.
        /// </summary>
        void ExecuteNextTasks(TEnvironmentContext environment);
        void RemoveTask(ITaskInfo task);
    }
}
