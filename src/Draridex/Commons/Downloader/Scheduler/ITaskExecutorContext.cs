namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// Internal bridge through which executor items are registered with and completed by their
    /// owner.
    /// </summary>
    internal interface ITaskExecutorContext<TEnvironmentContext, TTask> 
        where TTask : ITask<TEnvironmentContext>
        where TEnvironmentContext : IEnvironmentContext
    {
        void Register(TaskExecutorItem<TEnvironmentContext, TTask> item);
        void Complete(TaskExecutorItem<TEnvironmentContext, TTask> item);
    }
}
