namespace Draridex.Commons.Downloader.Scheduler
{
    public interface IResultable<T>
    {
        /// <summary>
        /// Read by the scheduler helpers once the completion callback has fired.
        /// </summary>
        T GetResult();
    }
}
