namespace Draridex.Commons.Downloader.Scheduler
{
    /// <summary>
    /// What the engine hands to each task it executes.
    /// </summary>
    public interface IEnvironmentContext
    {
    }
}
