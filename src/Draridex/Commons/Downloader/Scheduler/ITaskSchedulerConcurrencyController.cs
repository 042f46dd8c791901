using System;

namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// Caps on how many tasks run at once, overall or within a family.
    /// </summary>
    public interface ITaskSchedulerConcurrencyController
    {
        int GetNumberOfConcurrentlyExecutedTasks();
        int GetNumberOfConcurrentlyExecutedTasks(Guid family);
    }
}
