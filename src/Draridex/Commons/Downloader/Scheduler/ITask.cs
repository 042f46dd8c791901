namespace Draridex.Commons.Downloader.Scheduler
{
    public interface ITask<TEnvironmentContext> : ITaskInfo where TEnvironmentContext : IEnvironmentContext
    {
        /// <summary>
        /// Receives the scheduler context so the task can report completion or postpone itself.
        /// </summary>
        void Execute(TEnvironmentContext environment, ITaskSchedulerContext scheduler);
    }
}
