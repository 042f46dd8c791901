using System;

namespace Draridex.Commons.Logging {
    public interface ILogger {
        /// <summary>
        /// Attachments may be left out; params then passes an empty array.
        /// </summary>
        void Log(LogSource source, LogLevel level, String message, params LogAttachment[] attachments);
    }
}
