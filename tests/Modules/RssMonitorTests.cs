using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Draridex.Commons.Logging;
using MDownloader.Extensibility.Common;
using Tests.CommonsUi;
using Tests.Engine;
using Xunit;

namespace Tests.Modules
{
	[Collection("Default proxy")]
	public sealed class RssMonitorTests
	{
		private static readonly Guid ModuleId = new Guid("{86C62012-F704-4ca0-8A5A-CED1392A8C97}");

		[Fact]
		public void ChannelsFromOptionsAreReadTheirLinksBecomeFilesQueuedAndKeptOverARestart()
		{
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			using (var host = new EngineHost(Answer, folder))
			{
				var manager = RssHelpers.Manager(host, ModuleId);
				var module = manager.GetInstance();
				host.Engine.RegisterModule(module);
				RssHelpers.Configure(host, manager, page =>
				{
					Define(page, "TV", "http://tv.example.org/feed.xml");
					Define(page, "Down", "http://down.example.org/feed.xml");
				});

				// Each tick does one step: read the channels, the entries' links, then analyse them.
				RssHelpers.Of(module, "OnTick", (object)null);
				EngineHost.Until(() => Entries(module, "TV").Length == 1);
				var logs = (ILoggingManager)host.Container.GetService<ILogger>();
				EngineHost.Until(() => logs.GetAllEntries().Any(x => x.Level == LogLevel.Fatal && x.Content.StartsWith("RssMonitor: ")));
				Assert.Empty(Entries(module, "Down"));
				var entry = Entries(module, "TV").Single();
				Assert.Equal("Show S01E01", RssHelpers.Of(entry, "Title"));

				RssHelpers.Of(module, "OnTick", (object)null);
				EngineHost.Until(() => ((Array)RssHelpers.Of(entry, "GetLinks", new int[0])).Length == 1);
				Assert.Equal("IMDB", RssHelpers.Of(((Array)RssHelpers.Of(entry, "GetInfos")).GetValue(0), "Name"));

				RssHelpers.Of(module, "OnTick", (object)null);
				EngineHost.Until(() => host.Downloads.Length == 1);
				Assert.Equal("a.rar", host.Downloads[0].Name);

				manager.Dispose();
			}
			using (var host = new EngineHost(Answer, folder))
			{
				var module = RssHelpers.Manager(host, ModuleId).GetInstance();
				var entry = Entries(module, "TV").Single();
				var file = ((Array)RssHelpers.Of(entry, "GetFiles", new int[0])).GetValue(0);
				Assert.Equal("a.rar", RssHelpers.Of(file, "Name"));
				Assert.Single((Array)RssHelpers.Of(entry, "GetInfos"));
			}
		}

		/// <summary>
		/// New... on the options page, answered in the channel dialog: text links, no updates,
		/// automatic download.
		/// </summary>
		private static void Define(Control page, string name, string url)
		{
			Ui.Answer(() => Ui.Call(page, "OnNew", null, EventArgs.Empty), form =>
			{
				Ui.Find<TextBox>(form, "tbName").Text = name;
				Ui.Find<TextBox>(form, "tbUrl").Text = url;
				Ui.Find<RadioButton>(form, "rbContentParse").Checked = true;
				Ui.Find<RadioButton>(form, "rbUpdatesDisabled").Checked = true;
				Ui.Find<CheckBox>(form, "cbBehaviourDownload").Checked = true;
				Ui.Find<Button>(form, "btnOK").PerformClick();
			});
		}

		private static object[] Entries(IModule module, string channel)
		{
			var found = ((Array)RssHelpers.Of(module, "GetAvailableChannels")).Cast<object>().Single(x => (string)RssHelpers.Of(x, "Name") == channel);
			return ((Array)RssHelpers.Of(RssHelpers.Of(module, "GetChannelData", found), "GetEntries", new int[0])).Cast<object>().ToArray();
		}

		/// <summary>
		/// tv.example.org/feed.xml: one item with a file link and an info link, one without a date;
		/// rapidshare.com/files/N/NAME: a file of 1000 bytes; anything else is missing.
		/// </summary>
		private static void Answer(HttpListenerContext context)
		{
			var url = context.Request.Url;
			var response = context.Response;
			string body;
			if (url.Host == "tv.example.org" && url.AbsolutePath == "/feed.xml")
				body = "<rss version=\"2.0\"><channel><title>TV</title>"
					+ "<item><title>Show S01E01</title><link>http://tv.example.org/1</link><description>Get it at http://rapidshare.com/files/1/a.rar &amp;copy; see http://www.imdb.com/title/tt1/ </description><pubDate>Mon, 06 Apr 2009 19:05:11 GMT</pubDate></item>"
					+ "<item><title>No date</title><link>http://tv.example.org/2</link><description>http://rapidshare.com/files/2/b.rar</description></item>"
					+ "</channel></rss>";
			else if (url.Host == "rapidshare.com" && url.AbsolutePath.StartsWith("/files/"))
			{
				response.AddHeader("Content-Disposition", "attachment; filename=\"" + url.Segments.Last() + "\"");
				response.ContentLength64 = 1000;
				if (context.Request.HttpMethod == "GET")
					response.OutputStream.Write(new byte[1000], 0, 1000);
				return;
			}
			else
			{
				response.StatusCode = 404;
				return;
			}
			var data = Encoding.UTF8.GetBytes(body);
			response.ContentType = "application/rss+xml";
			response.OutputStream.Write(data, 0, data.Length);
		}
	}
}
