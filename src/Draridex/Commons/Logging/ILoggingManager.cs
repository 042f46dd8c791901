using System;

namespace Draridex.Commons.Logging {
    /// <summary>
    /// Keeps the entries logged and hands them out by source.
    /// </summary>
    public interface ILoggingManager : ILogger, IDisposable {
        event EventHandler<LogEntryEventArgs> NewEntry;
        LogEntry[] GetAllEntries(params LogSource[] sources);
    }
}
