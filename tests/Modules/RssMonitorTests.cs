using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Draridex.Commons.Logging;
using MDownloader.Extensibility.Common;
using Tests.CommonsUi;
using Tests.Engine;
using Xunit;

namespace Tests.Modules
{
	/// <summary>
	/// xUnit never runs tests of one collection in parallel with each other, so these tests run one
	/// at a time.
	/// </summary>
	[Collection("Default proxy")]
	public sealed class RssMonitorTests
	{
		/// <summary>
		/// Passed to RssHelpers.Manager to pick the module under test from the host.
		/// </summary>
		private static readonly Guid ModuleId = new Guid("{86C62012-F704-4ca0-8A5A-CED1392A8C97}");

		[Fact]
		public void ChannelsFromOptionsAreReadTheirLinksBecomeFilesQueuedAndKeptOverARestart()
		{
			// A fresh folder, so the first host starts with no stored state and the second host
			// reads only what the first one kept.
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			var culture = Thread.CurrentThread.CurrentCulture;
			// The culture is per thread and is restored in the finally block, so later tests on
			// this thread see the culture they started with.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
			string updated;
			try
			{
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
					// The TV feed has three items, but only one entry is expected: the items with
					// a relative link and with no date give none.
					EngineHost.Until(() => Entries(module, "TV").Length == 1);
					var logs = (ILoggingManager)host.Container.GetService<ILogger>();
					// The Down feed gets 404 from Answer, so its failure is logged as fatal and
					// the channel keeps no entries.
					EngineHost.Until(() => logs.GetAllEntries().Any(x => x.Level == LogLevel.Fatal && x.Content.StartsWith("RssMonitor: ")));
					Assert.Empty(Entries(module, "Down"));
					var entry = Entries(module, "TV").Single();
					Assert.Equal("Show S01E01", RssHelpers.Of(entry, "Title"));

					RssHelpers.Of(module, "OnTick", (object)null);
					// The second tick reads the entry's description. The IMDB address becomes an
					// info, not a file link, so one link is left.
					EngineHost.Until(() => ((Array)RssHelpers.Of(entry, "GetLinks", new int[0])).Length == 1);
					Assert.Equal("IMDB", RssHelpers.Of(((Array)RssHelpers.Of(entry, "GetInfos")).GetValue(0), "Name"));

					RssHelpers.Of(module, "OnTick", (object)null);
					// Define left automatic download on, so the third tick queues the file without
					// any click.
					EngineHost.Until(() => host.Downloads.Length == 1);
					Assert.Equal("a.rar", host.Downloads[0].Name);

					// Taken before the restart, to compare with what the second host reads back.
					updated = Updated(module, "TV");
					// Disposed while the first host is still alive, before the second host opens
					// the same folder.
					manager.Dispose();
				}
				// Read back where dates are written otherwise.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				// Same folder as before, so this host sees the state the first one kept.
				using (var host = new EngineHost(Answer, folder))
				{
					var module = RssHelpers.Manager(host, ModuleId).GetInstance();
					var entry = Entries(module, "TV").Single();
					var file = ((Array)RssHelpers.Of(entry, "GetFiles", new int[0])).GetValue(0);
					Assert.Equal("a.rar", RssHelpers.Of(file, "Name"));
					Assert.Single((Array)RssHelpers.Of(entry, "GetInfos"));
					// Compared in the "s" pattern, which does not depend on culture, so only a
					// change in the stored instant fails this.
					Assert.Equal(updated, Updated(module, "TV"));
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void TheWindowQueuesUpdatesAndRemovesEntriesAndFilesAsItsMenusDo()
		{
			using (var host = new EngineHost(Answer))
			{
				var manager = RssHelpers.Manager(host, ModuleId);
				var module = manager.GetInstance();
				// Automatic download is off here, so the Queue clicks below are the only way files
				// reach the engine.
				var entry = Fetch(host, manager, module, "More", "http://tv.example.org/more.xml", 2);

				var form = manager.Show(null);
				try
				{
					var entries = Ui.Find<ListView>(form, "lvEntries");
					var files = Ui.Find<ListView>(form, "lvFiles");
					Assert.Equal("More", entries.Items.Cast<ListViewItem>().Single().Group.Header);
					entries.Items[0].Selected = entries.Items[0].Focused = true;
					Assert.Equal(new[] { "c.rar", "d.rar" }, files.Items.Cast<ListViewItem>().Select(x => x.Text));
					var menu = (ContextMenuStrip)RssHelpers.Of(form, "ctxEntries");
					// Opening the menu fills its info submenu for the focused entry. Here that is
					// the TVRage link from more.xml.
					menu.Show(form, System.Drawing.Point.Empty);
					menu.Close();
					// The menu must be closed before this point; Click opens it again.
					Assert.Equal("TVRage", ((ToolStripMenuItem)RssHelpers.Of(form, "ctxEntriesInfo")).DropDownItems[0].Text);
					// The next opening holds the same items.
					var items = menu.Items.Count;
					menu.Show(form, System.Drawing.Point.Empty);
					menu.Close();
					Assert.Equal(items, menu.Items.Count);

					// Queued empties the engine after each step, so every assertion sees only the
					// names from one click.
					ModuleHost.Click(form, "ctxEntries", "ctxEntriesQueue");
					Assert.Contains("More", host.Downloads[0].Origin);
					Assert.Equal("c.rar d.rar", Queued(host));
					// Files are listed in name order, so index 1 is d.rar.
					files.Items[1].Selected = true;
					ModuleHost.Click(form, "ctxLinks", "ctxLinksQueue");
					Assert.Equal("d.rar", Queued(host));
					// Queues every file of the entry, whatever is selected.
					ModuleHost.Click(form, "ctxLinks", "ctxLinksQueueAll");
					Assert.Equal("c.rar d.rar", Queued(host));

					// Removes only the selected d.rar. The entry's file count, shown in column 4,
					// drops to 1.
					ModuleHost.Click(form, "ctxLinks", "ctxLinksRemove");
					Assert.Equal("c.rar", files.Items.Cast<ListViewItem>().Single().Text);
					Assert.Single((Array)RssHelpers.Of(entry, "GetFiles", new[] { 0 }));
					Assert.Equal("1", entries.Items[0].SubItems[4].Text);

					ModuleHost.Click(form, "ctxEntries", "ctxEntriesUpdate");
					// Asking for an update resets the entry's read time to DateTime.MinValue, so
					// the next tick reads it again.
					Assert.Equal(DateTime.MinValue, RssHelpers.Of(entry, "Updated"));
					ModuleHost.Click(form, "ctxEntries", "ctxEntriesRemoveAndUpdate");
					Assert.Equal(0, Links(entry) + ((Array)RssHelpers.Of(entry, "GetFiles", new int[0])).Length);
					Assert.Empty(files.Items);
					// The window is open: the module's changes reach it through its message loop.
					RssHelpers.Of(module, "OnTick", (object)null);
					Ui.WaitFor(() => Links(entry) == 2);
					Assert.Equal(2, Links(entry));

					// An entry with no files is hidden until the filter says otherwise.
					Assert.Empty(entries.Items);
					Ui.Find<CheckBox>(form, "cbHideEmptyEntries").Checked = false;
					entries.Items.Cast<ListViewItem>().Single().Selected = true;
					ModuleHost.Click(form, "ctxEntries", "ctxEntriesRemove");
					Assert.Empty(entries.Items);
					// Removing an entry keeps it in the Archived state rather than deleting it.
					Assert.Equal("Archived", RssHelpers.Of(entry, "State").ToString());
				}
				finally
				{
					form.Close();
					manager.Dispose();
				}
			}
		}

		[Fact]
		public void AnEntryWhoseOnlyFileIsRemovedLeavesTheListWhileEmptyEntriesAreHidden()
		{
			using (var host = new EngineHost(Answer))
			{
				var manager = RssHelpers.Manager(host, ModuleId);
				var module = manager.GetInstance();
				var entry = Fetch(host, manager, module, "TV", "http://tv.example.org/feed.xml", 1);

				var form = manager.Show(null);
				try
				{
					var entries = Ui.Find<ListView>(form, "lvEntries");
					entries.Items[0].Selected = entries.Items[0].Focused = true;
					Ui.Find<ListView>(form, "lvFiles").Items[0].Selected = true;
					ModuleHost.Click(form, "ctxLinks", "ctxLinksRemove");
					// The entry has no files left, and empty entries are hidden by default, so the
					// list empties.
					Assert.Empty(entries.Items);
				}
				finally
				{
					form.Close();
					manager.Dispose();
				}
			}
		}

		[Fact]
		public void OptionsEditAndRemoveChannelsAndSaveTheDelays()
		{
			using (var host = new EngineHost(Answer))
			{
				var manager = RssHelpers.Manager(host, ModuleId);
				var module = manager.GetInstance();
				host.Engine.RegisterModule(module);
				RssHelpers.Configure(host, manager, page =>
				{
					Define(page, "TV", "http://tv.example.org/feed.xml");
					Define(page, "Down", "http://down.example.org/feed.xml");
				});
				RssHelpers.Configure(host, manager, page =>
				{
					var list = Ui.Find<ListView>(page, "lvChannels");
					// Index 1 is the TV channel, as its stored location shows below. Index 0,
					// Down, is removed.
					list.Items[1].Selected = true;
					Ui.Answer(() => Ui.Call(page, "OnEdit", null, EventArgs.Empty), form =>
					{
						Ui.Find<TextBox>(form, "tbName").Text = "Series";
						Ui.Find<RadioButton>(form, "rbContentFollow").Checked = true;
						Ui.Find<Button>(form, "btnOK").PerformClick();
					});
					list.Items[1].Selected = false;
					list.Items[0].Selected = true;
					Ui.Call(page, "OnRemove", null, EventArgs.Empty);
					// Typed key by key so the box's MaxLength is applied. "1800" must still fit,
					// because it is read back whole.
					Type(Ui.Find<TextBox>(page, "tbChannelDelay"), "1800");
					Ui.Find<TextBox>(page, "tbNewEntryDelay").Text = "300";
					// This delay is in days: 7 becomes 7 * 24 * 60 = 10080 minutes below.
					Ui.Find<TextBox>(page, "tbOldEntryDelay").Text = "7";
				});

				var channel = ((Array)RssHelpers.Of(module, "GetAvailableChannels")).Cast<object>().Single();
				// Flags: follow the entry's link (1) and download automatically (4).
				Assert.Equal("Series http://tv.example.org/feed.xml 5", string.Join(" ",
					RssHelpers.Of(channel, "Name"), RssHelpers.Of(channel, "Location"), (int)RssHelpers.Of(channel, "Flags")));
				Assert.Equal(new[] { 1800.0, 300, 7 * 24 * 60 }, new[] { "channelDelay", "newEntryDelay", "oldEntryDelay" }.Select(x => ((TimeSpan)RssHelpers.Of(module, x)).TotalMinutes));
				// The page shows the stored section again.
				RssHelpers.Configure(host, manager, page => Assert.Equal("Series 1800 300 7", string.Join(" ",
					Ui.Find<ListView>(page, "lvChannels").Items.Cast<ListViewItem>().Single().Text, Ui.Find<TextBox>(page, "tbChannelDelay").Text,
					Ui.Find<TextBox>(page, "tbNewEntryDelay").Text, Ui.Find<TextBox>(page, "tbOldEntryDelay").Text)));
			}
		}

		/// <summary>
		/// Types the text key by key, as the user does: a key past the box's MaxLength is dropped.
		/// </summary>
		private static void Type(TextBox box, string text)
		{
			// Cleared first, or the keys would be added to the text already there.
			box.Text = string.Empty;
			foreach (var key in text)
				Ui.Call(box, "WndProc", Message.Create(box.Handle, 0x0102, (IntPtr)key, IntPtr.Zero));
		}

		/// <summary>
		/// Registers the module with one channel on the feed and ticks it, as its timer does, until
		/// the channel's one entry has its links and then its files.
		/// </summary>
		private static object Fetch(EngineHost host, IModuleManager manager, IModule module, string channel, string feed, int files)
		{
			// Automatic download is off, so the engine's queue stays empty until a test queues
			// something.
			host.Engine.RegisterModule(module);
			RssHelpers.Configure(host, manager, page => Define(page, channel, feed, false));
			// Three ticks, one step each: entries, then links, then files. Each waits for its step
			// before the next tick.
			RssHelpers.Of(module, "OnTick", (object)null);
			EngineHost.Until(() => Entries(module, channel).Length == 1);
			var entry = Entries(module, channel).Single();
			RssHelpers.Of(module, "OnTick", (object)null);
			EngineHost.Until(() => Links(entry) == files);
			RssHelpers.Of(module, "OnTick", (object)null);
			EngineHost.Until(() => ((Array)RssHelpers.Of(entry, "GetFiles", new int[0])).Length == files);
			return entry;
		}

		private static int Links(object entry)
		{
			return ((Array)RssHelpers.Of(entry, "GetLinks", new int[0])).Length;
		}

		/// <summary>
		/// The names queued, emptying the queue.
		/// </summary>
		private static string Queued(EngineHost host)
		{
			// Sorted by name, so the result does not depend on the order in which the files were
			// queued.
			var downloads = host.Downloads.OrderBy(x => x.Name).ToArray();
			foreach (var download in downloads)
				host.Engine.Remove(download);
			return string.Join(" ", downloads.Select(x => x.Name));
		}

		/// <summary>
		/// New... on the options page, answered in the channel dialog: text links, no updates,
		/// automatic download or not.
		/// </summary>
		private static void Define(Control page, string name, string url, bool download = true)
		{
			Ui.Answer(() => Ui.Call(page, "OnNew", null, EventArgs.Empty), form =>
			{
				Ui.Find<TextBox>(form, "tbName").Text = name;
				Ui.Find<TextBox>(form, "tbUrl").Text = url;
				Ui.Find<RadioButton>(form, "rbContentParse").Checked = true;
				Ui.Find<RadioButton>(form, "rbUpdatesDisabled").Checked = true;
				Ui.Find<CheckBox>(form, "cbBehaviourDownload").Checked = download;
				Ui.Find<Button>(form, "btnOK").PerformClick();
			});
		}

		private static object Data(IModule module, string channel)
		{
			// Single throws unless exactly one channel has this name.
			var found = ((Array)RssHelpers.Of(module, "GetAvailableChannels")).Cast<object>().Single(x => (string)RssHelpers.Of(x, "Name") == channel);
			return RssHelpers.Of(module, "GetChannelData", found);
		}

		private static object[] Entries(IModule module, string channel)
		{
			return ((Array)RssHelpers.Of(Data(module, channel), "GetEntries", new int[0])).Cast<object>().ToArray();
		}

		/// <summary>
		/// When the channel was last read, to the second.
		/// </summary>
		private static string Updated(IModule module, string channel)
		{
			// "s" drops fractions of a second and uses the same pattern in every culture.
			return ((DateTime)RssHelpers.Of(Data(module, channel), "Updated")).ToString("s");
		}

		/// <summary>
		/// tv.example.org/feed.xml: one item with a relative link, one with a file link and an info link, one
		/// without a date;
		/// more.xml: one item with two file links and an info link;
		/// rapidshare.com/files/N/NAME: a file of 1000 bytes; anything else is missing.
		/// </summary>
		private static void Answer(HttpListenerContext context)
		{
			var url = context.Request.Url;
			var response = context.Response;
			string body;
			if (url.Host == "tv.example.org" && url.AbsolutePath == "/feed.xml")
				body = "<rss version=\"2.0\"><channel><title>TV</title>"
					+ "<item><title>Relative</title><link>/0</link><description>http://rapidshare.com/files/0/z.rar</description><pubDate>Mon, 06 Apr 2009 19:00:00 GMT</pubDate></item>"
					+ "<item><title>Show S01E01</title><link>http://tv.example.org/1</link><description>Get it at http://rapidshare.com/files/1/a.rar &amp;copy; see http://www.imdb.com/title/tt1/ </description><pubDate>Mon, 06 Apr 2009 19:05:11 GMT</pubDate></item>"
					+ "<item><title>No date</title><link>http://tv.example.org/2</link><description>http://rapidshare.com/files/2/b.rar</description></item>"
					+ "</channel></rss>";
			else if (url.Host == "tv.example.org" && url.AbsolutePath == "/more.xml")
				body = "<rss version=\"2.0\"><channel><title>More</title><item><title>Show S01E02</title><link>http://tv.example.org/3</link>"
					+ "<description>http://rapidshare.com/files/3/c.rar http://rapidshare.com/files/4/d.rar http://www.tvrage.com/shows/1</description><pubDate>2009-04-07T19:05:11</pubDate></item></channel></rss>";
			else if (url.Host == "rapidshare.com" && url.AbsolutePath.StartsWith("/files/"))
			{
				// The file name comes from the last path segment, so /files/1/a.rar serves
				// "a.rar".
				response.AddHeader("Content-Disposition", "attachment; filename=\"" + url.Segments.Last() + "\"");
				response.ContentLength64 = 1000;
				// HEAD gets the length and name without a body.
				if (context.Request.HttpMethod == "GET")
					response.OutputStream.Write(new byte[1000], 0, 1000);
				return;
			}
			else
			{
				// Covers the Down feed, so that channel always fails to read.
				response.StatusCode = 404;
				return;
			}
			var data = Encoding.UTF8.GetBytes(body);
			response.ContentType = "application/rss+xml";
			response.OutputStream.Write(data, 0, data.Length);
		}
	}
}
