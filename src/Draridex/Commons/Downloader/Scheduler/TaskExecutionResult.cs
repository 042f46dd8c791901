namespace Draridex.Commons.Downloader.Scheduler
{
    internal enum TaskExecutionResult
    {
        Success,
        Failure,
        Aborted
    }
}
