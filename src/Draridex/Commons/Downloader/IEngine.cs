using System;

namespace Draridex.Commons.Downloader
{
    /// <summary>
    /// Lifecycle state reported by IEngine.Status.
    /// </summary>
    public enum EngineStatus
    {
        Stopping,
        Stopped,
        Starting,
        Started,
        Pausing,
        Paused

    }

    /// <summary>
    /// Engine lifecycle; each transition is bracketed by an "-ing" event and a completed event.
    /// </summary>
    public interface IEngine
    {
        EngineStatus Status { get; }

        event EventHandler Starting;
        event EventHandler Started;
        event EventHandler Pausing;
        event EventHandler Paused;
        event EventHandler Resuming;
        event EventHandler Resumed;
        event EventHandler Stopping;
        event EventHandler Stopped;

        void Start();
        void Pause();
        void Resume();
        void Stop();

        /// <summary>
        /// Looks up a service hosted by the engine, such as recognition or history.
        /// </summary>
        T GetService<T>();
        void UpdateConfiguration();
    }
}
