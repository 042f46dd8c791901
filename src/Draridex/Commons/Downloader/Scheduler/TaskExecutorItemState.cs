namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// Lifecycle of an executor item; Aborted, Failed and Finished are terminal.
    /// </summary>
    public enum TaskExecutorItemState
    {
        Created,
        Starting,
        Working,
        Aborted,
        Failed,
        Finished
    }
}
