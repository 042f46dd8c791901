namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// Coarse state of a task held by the scheduler.
    /// </summary>
    public enum TaskStatus
    {
        Queued,
        Working,
        Failed
    }
}
