/*
 * Tests HistoryService through its interfaces: each test calls Service() for a new service with
 * one line, then registers points and reads them back by time frame and tags. One test also writes
 * a point through HistoryXmlSerializer and reads it back.
 */
using System;
using System.IO;
using System.Linq;
using Draridex.Commons.Downloader.History;
using Xunit;

namespace Tests.History
{
    public class HistoryServiceTests
    {
        private static readonly Guid Line = Guid.NewGuid();

        private static HistoryService Service()
        {
            var service = new HistoryService(null, null, new HistoryXmlSerializer());
            service.Create(Line, "Downloads");
            return service;
        }

        [Fact]
        public void RecordedPointsComeBackInOrder()
        {
            IHistoryService service = Service();
            // 3000000000 is past int.MaxValue (2147483647), so it checks that values are kept as
            // long.
            service.Register(Line, 3000000000L);
            service.Register(Line, 5);
            service.Register(Guid.NewGuid(), 7); // no such line: dropped

            // Points come back in the order they were registered (3000000000 before 5), not sorted
            // by value.
            Assert.Equal(new[] { 3000000000L, 5 }, service.Get(Line, DateTime.Now.AddSeconds(-30), DateTime.Now).Select(x => x.Value));
            Assert.Empty(service.Get(Guid.NewGuid(), null, null));

            // The serializer keeps a point past the 32-bit range.
            var line = new HistoryLine(Line, "Downloads");
            line.Add(3000000000L);
            var stored = new MemoryStream();
            new HistoryXmlSerializer().Serialize(stored, new[] { line });
            var read = new HistoryXmlSerializer().Deserialize(new MemoryStream(stored.ToArray())).Single();
            Assert.Equal(3000000000L, read.Get(x => true).Single().Value);
        }

        [Fact]
        public void PointsMustCarryEveryTagAndLieInTheTimeFrame()
        {
            IHistoryBrowser browser = Service();
            var item = new HistoryTag(Guid.NewGuid());
            var provider = new HistoryTag(Guid.NewGuid());
            ((IHistoryService)browser).Register(Line, 1, item, provider);
            ((IHistoryService)browser).Register(Line, 2, new HistoryTag(item.Code));

            // Point 1 carries item and provider, point 2 only a tag with item's code, so asking
            // for item alone matches both.
            Assert.Equal(new long[] { 1, 2 }, browser.Get(Line, null, null, item).Select(x => x.Value));
            // Asking for item and provider matches only point 1.
            Assert.Equal(new long[] { 1 }, browser.Get(Line, null, null, item, provider).Select(x => x.Value));
            Assert.Empty(browser.Get(Line, null, null, new HistoryTag(Guid.NewGuid())));
            // A frame starting one second from now leaves out both points.
            Assert.Empty(browser.Get(Line, DateTime.Now.AddSeconds(1), null));
            Assert.Empty(browser.Get(Line, null, DateTime.Now.AddMinutes(-1)));
            Assert.Equal(1, browser.Count<long>(Line, null, null, provider));
        }
    }
}
