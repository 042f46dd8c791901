using System;
using System.IO;
using System.Threading;
using Draridex.Commons.Logging;
using Draridex.Commons.Logging.Impl;
using Xunit;

namespace Tests.Commons
{
    public class LoggingTests
    {
        private readonly LogSource engine = new LogSource("ENGINE", "Engine");

        [Fact]
        public void EntriesAreKeptRaisedAndFoundByTheirRootSource()
        {
            var manager = new InMemoryLoggingManager();
            // NewEntry may be raised on another thread, so the test waits up to five seconds
            // instead of reading seen at once.
            var raised = new ManualResetEvent(false);
            LogEntry seen = null;
            manager.NewEntry += (s, e) => { seen = e.Entry; raised.Set(); };
            var data = new byte[] { 60, 112, 62 };

            manager.Log(engine.Tag(new LogTag("ITEM", "Item")), LogLevel.Info, "page read", new LogAttachment("page.html", data, "text/html"));
            Assert.True(raised.WaitOne(5000));
            var entry = seen;
            manager.Log(new LogSource("UI", "Interface"), LogLevel.Warning, "other");

            // An entry logged under a tag of engine is found by engine, while the UI entry is not.
            Assert.Same(entry, Assert.Single(manager.GetAllEntries(engine)));
            Assert.Equal("page read", entry.Content);
            Assert.Equal(2, manager.GetAllEntries().Length);
            var attachment = Assert.Single(entry.GetAttachments());
            // The attachment is stored as a file at Location.
            Assert.Equal(data, File.ReadAllBytes(attachment.Location));
            var location = attachment.Location;

            // Dispose deletes attachment files, clears Location and drops all entries.
            manager.Dispose();
            Assert.False(File.Exists(location));
            Assert.Null(attachment.Location);
            Assert.Empty(manager.GetAllEntries());
        }

        [Fact]
        public void FailingHandlerReachesNeitherLogNorTheOtherHandlers()
        {
            using (var manager = new InMemoryLoggingManager())
            {
                var raised = new ManualResetEvent(false);
                // The throwing handler is added first; the second must still run and Log must not
                // throw.
                manager.NewEntry += (s, e) => { throw new InvalidOperationException(); };
                manager.NewEntry += (s, e) => raised.Set();
                manager.Log(engine, LogLevel.Fatal, "failed");
                Assert.True(raised.WaitOne(5000));
                Assert.Single(manager.GetAllEntries(engine));
            }
        }
    }
}
