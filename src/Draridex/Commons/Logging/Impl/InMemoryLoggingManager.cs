/*
 * Keeps log entries in a list, writes each attachment to a temporary file, and raises NewEntry
 * asynchronously for each handler. Entries are pruned at most every 15 seconds, on the next Log or
 * GetAllEntries call. Debug entries older than 15 minutes and Info entries older than 60 minutes
 * are dropped along with their files, while other levels stay until Dispose. The Synchronized
 * methods and the lock(this) blocks share one lock, because Synchronized locks the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Draridex.Commons.Logging.Impl {
    public sealed class InMemoryLoggingManager : ILoggingManager {
        private List<LogEntry> entries = new List<LogEntry>();
        private DateTime lastCleanUp;
        public event EventHandler<LogEntryEventArgs> NewEntry;
        #region IDisposable
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose() {
            IEnumerable<LogAttachmentInfo> attachments = entries.SelectMany(entry => entry.GetAttachments(), (entry, attachment) => attachment);
            RemoveAttachments(attachments.ToArray());
            entries.Clear();
        }
        #endregion
        #region ILoggingManager
        [MethodImpl(MethodImplOptions.Synchronized)]
        public LogEntry[] GetAllEntries(params LogSource[] sources) {
            CleanUp();
            if(sources.Length == 0) {
                return entries.ToArray();
            }
            // The join yields an entry once per matching source, in entry order, so a source
            // listed twice returns its entries twice.
            IEnumerable<LogEntry> query = from entry in entries join source in sources on entry.Source equals source select entry;
            return query.ToArray();
        }
        public void Log(LogSource source, LogLevel level, String message, params LogAttachment[] attachments) {
            // Any failure while logging, including attachment file writes, is swallowed here and
            // does not reach the caller.
            try {
                CleanUp();
                LogAttachmentInfo[] data = BuildInfos(attachments);
                LogEntry entry = new LogEntry(DateTime.Now, source, level, Thread.CurrentThread.ManagedThreadId, message, data);
                lock(this) {
                    entries.Add(entry);
                }
                OnNewEntry(entry);
            }
            catch(Exception) {}
        }
        #endregion
        private LogAttachmentInfo[] BuildInfos(LogAttachment[] attachments) {
            var data = from attachment in attachments select new {
                Data = attachment.GetData(), 
                Info = new LogAttachmentInfo(attachment.Name, attachment.Type, Path.GetTempFileName())
            };
            // Materialising here fixes one temp file per attachment. Without it, each enumeration
            // would call GetTempFileName again, and the returned infos would point at files that
            // were never written.
            data = data.ToArray();
            foreach(var attachment in data) {
                File.WriteAllBytes(attachment.Info.Location, attachment.Data);
            }
            return data.Select(x => x.Info).ToArray();
        }
        private void CleanUp() {
            // lastCleanUp starts at DateTime.MinValue, so the first call prunes. For example, an
            // Info entry logged 61 minutes ago is removed, while a Debug entry 14 minutes old is
            // kept.
            if(lastCleanUp + TimeSpan.FromSeconds(15) > DateTime.Now) {
                return;
            }
            lastCleanUp = DateTime.Now;
            lock(this) {
                DateTime debugCutoff = DateTime.Now.AddMinutes(-15);
                DateTime infoCutoff = DateTime.Now.AddMinutes(-60);
                IEnumerable<LogEntry> query = from entry in entries where entry.Level == LogLevel.Debug && entry.Date < debugCutoff || entry.Level == LogLevel.Info && entry.Date < infoCutoff select entry;
                foreach(LogEntry entry in query.ToArray()) {
                    entries.Remove(entry);
                    RemoveAttachments(entry.GetAttachments());
                }
            }
        }
        private void RemoveAttachments(LogAttachmentInfo[] attachments) {
            foreach(LogAttachmentInfo attachment in attachments.ToArray()) {
                try {
                    File.Delete(attachment.Location);
                    attachment.Location = null;
                }
                catch(Exception) {}
            }
        }
        private void OnNewEntry(LogEntry entry) {
            if (NewEntry != null) {
                foreach (EventHandler<LogEntryEventArgs> handler in NewEntry.GetInvocationList()) {
                    // BeginInvoke runs each handler on a thread-pool thread, so Log returns
                    // without waiting for handlers.
                    handler.BeginInvoke(this, new LogEntryEventArgs(entry), null, null);
                }
            }
        }
    }
}
