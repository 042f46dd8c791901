using System;

namespace Draridex.Commons.Logging {
    /// <summary>
    /// One logged message with its attachments, already written to files.
    /// </summary>
    public sealed class LogEntry {
        private readonly DateTime date;
        private readonly LogSource source;
        private readonly LogLevel level;
        private readonly Int32 thread;
        private readonly String content;
        private readonly LogAttachmentInfo[] attachments;
        /// <summary>
        /// Arguments are stored as given, without checks or copies.
        /// </summary>
        public LogEntry(DateTime date, LogSource source, LogLevel level, Int32 thread, String content, LogAttachmentInfo[] attachments) {
            this.date = date;
            this.source = source;
            this.level = level;
            this.thread = thread;
            this.content = content;
            this.attachments = attachments;
        }
        public DateTime Date { get { return date; } }
        public LogSource Source { get { return source; } }
        public LogLevel Level { get { return level; } }
        public Int32 Thread { get { return thread; } }
        public String Content { get { return content; } }
        /// <summary>
        /// Returns the stored array itself, so changing it changes this entry.
        /// </summary>
        public LogAttachmentInfo[] GetAttachments() { return attachments; }
    }
}
