using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Draridex.Commons.Forms.Logging;
using Draridex.Commons.Logging;
using Draridex.Commons.Logging.Impl;
using Xunit;

namespace Tests.CommonsUi
{
	[Collection("CommonsUi")]
	public class LogsViewTests : IDisposable
	{
		private readonly LogTag tag = new LogTag("T1", "First tag");
		private readonly LogSource app = new LogSource("APP", "Application");
		private readonly LogSource net = new LogSource("NET", "Network");
		private readonly InMemoryLoggingManager logs = new InMemoryLoggingManager();
		private readonly Form form = new Form();
		private readonly LogsControl control = new LogsControl { Dock = DockStyle.Fill };
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		private ListView view;
		private ContextMenuStrip menu;

		public LogsViewTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			form.Dispose();
			logs.Dispose();
			Directory.Delete(folder, true);
		}

		private void Open()
		{
			// Two sources and no tags, so the Show menu lists exactly Application and Network.
			control.Initialize(logs, new[] { app, net }, new LogTag[0]);
			form.Controls.Add(control);
			form.Show();
			view = Ui.Find<ListView>(control, "lvLogs");
			menu = view.ContextMenuStrip;
		}

		private ToolStripMenuItem Item(string name)
		{
			return (ToolStripMenuItem)menu.Items[name];
		}

		private void OpenMenu()
		{
			menu.Show(view, Point.Empty);
			menu.Close();
		}

		private string[] Rows()
		{
			// Column 2 holds the entry's content.
			return view.Items.Cast<ListViewItem>().Select(x => x.SubItems[2].Text).ToArray();
		}

		[Fact]
		public void ShowsEntriesAsTheyArriveFilteredBySource()
		{
			logs.Log(app, LogLevel.Info, "started");
			Open();
			// Entries logged before Initialize are shown too.
			Assert.Equal(new[] { "started" }, Rows());

			logs.Log(net, LogLevel.Info, "connected");
			// Later entries reach the view asynchronously.
			Ui.WaitFor(() => Rows().Length == 2);
			Assert.Equal(new[] { "started", "connected" }, Rows());

			OpenMenu();
			var show = Item("ctxMainShow").DropDownItems.Cast<ToolStripMenuItem>().ToArray();
			Assert.Equal(new[] { "Application", "Network" }, show.Select(x => x.Text));
			Assert.All(show, x => Assert.True(x.Checked));
			// Unchecking Network hides its rows and keeps its later entries out.
			show[1].PerformClick();
			Assert.Equal(new[] { "started" }, Rows());

			logs.Log(net, LogLevel.Info, "ignored");
			logs.Log(app, LogLevel.Info, "ready");
			// Waiting for two rows also shows "ignored" never arrived.
			Ui.WaitFor(() => Rows().Length == 2);
			Assert.Equal(new[] { "started", "ready" }, Rows());
			OpenMenu();
			Assert.False(((ToolStripMenuItem)Item("ctxMainShow").DropDownItems[1]).Checked);
		}

		[Fact]
		public void ShowsTheNewestEntriesUpToTheLimit()
		{
			for (var i = 1; i <= 134; i++)
				logs.Log(app, LogLevel.Info, "entry " + i);
			Open();
			// Only the newest 100 are shown: 134 − 100 + 1 = 35, so entries 35 to 134.
			Assert.Equal(Enumerable.Range(35, 100).Select(x => "entry " + x), Rows());
		}

		[Fact]
		public void MenuHoldsTheSameItemsAtEachOpening()
		{
			// With an attachment, the menu gains attachment items.
			logs.Log(app, LogLevel.Warning, "page failed", new LogAttachment("page.html", new byte[1]));
			Open();
			view.Items[0].Selected = true;
			Func<string> items = () =>
			{
				OpenMenu();
				return string.Join(" ", menu.Items.Cast<ToolStripItem>().Select(x => x.Text + (x is ToolStripMenuItem ? "(" + string.Join(",", ((ToolStripMenuItem)x).DropDownItems.Cast<ToolStripItem>().Select(y => y.Text)) + ")" : "")));
			};
			var first = items();
			// All, then a separator with empty text, then one item per source.
			Assert.Contains("(All,,Application,Network)", first);
			// Four more openings give the same text, so the items are rebuilt rather than
			// appended.
			Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(first, items()));
		}

		[Fact]
		public void MenuCopiesSavesAndShowsEntries()
		{
			var data = Encoding.UTF8.GetBytes("<html/>");
			logs.Log(app.Tag(tag), LogLevel.Warning, "page failed", new LogAttachment("page.html", data));
			logs.Log(net, LogLevel.Info, "connected");
			Open();
			// Row 0 is "page failed", the oldest entry.
			view.Items[0].Selected = true;
			OpenMenu();

			// The first Copy item copies every row, not only the selected one.
			Item("ctxMainCopy").DropDownItems[0].PerformClick();
			Assert.Contains("page failed", Clipboard.GetText());
			Assert.Contains("connected", Clipboard.GetText());

			var xml = Path.Combine(folder, "logs.xml");
			Ui.Answer(Item("ctxMainSaveAllAs").PerformClick, dialog => Ui.ChooseFile(dialog, xml));
			var entry = XDocument.Load(xml).Root.Elements("Entry").Single(x => x.Element("Content").Value == "page failed");
			Assert.Equal("T1", entry.Element("Tag").Attribute("id").Value);
			Assert.Equal("Warning", entry.Element("Level").Value);
			// The saved XML holds the tag id, the level name and the attachment as Base64.
			Assert.Equal(data, Convert.FromBase64String(entry.Element("Attachment").Value));

			var copy = Path.Combine(folder, "copy.html");
			Ui.Answer(Item("ctxMainSaveAttachment").DropDownItems[0].PerformClick, dialog => Ui.ChooseFile(dialog, copy));
			Assert.Equal(data, File.ReadAllBytes(copy));
			var open = Item("ctxMainOpenAttachment").DropDownItems.Cast<ToolStripItem>().Single();
			Assert.Equal("page.html", open.Text);
			Assert.True(open.Enabled);

			string content = null;
			Ui.Answer(Item("ctxMainDetails").PerformClick, details =>
			{
				content = Ui.Find<TextBox>(details, "tbContent").Text;
				details.Close();
			});
			Assert.Equal("page failed", content);
		}
	}
}
