using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Html.Downloader.Forms;
using MDownloader.Engine.Common;
using Tests.CommonsUi;
using Tests.Engine;
using Xunit;

namespace Tests.Forms
{
	/// <summary>
	/// The started program with the hosting sites at a 127.0.0.1 listener (the default proxy):
	/// a share link /files/N/NAME serves N kB of data as NAME, with Range, Delay ms late per 4 kB;
	/// megaupload's /?d=N serves N kB as mega-N.bin once its captcha (/captcha) is answered Code.
	/// Links are queued through File > Add links, as a user does; the download list's context
	/// menu is driven through its items.
	/// </summary>
	internal sealed class Downloads : IDisposable
	{
		private readonly IWebProxy previousProxy = WebRequest.DefaultWebProxy;
		private readonly Site site;
		public readonly Window Window;
		public volatile int Delay;
		private volatile int generation;
		private volatile bool ended;
		public const string Code = "W7K2P";

		public Downloads()
		{
			site = new Site(Answer);
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", site.Port);
			Window = new Window();
		}

		/// <summary>
		/// Exits and starts the program again over its data folder. What the program that exited
		/// was downloading hangs at the site until the end, as if its process had ended with it.
		/// </summary>
		public void Restart()
		{
			generation++;
			Window.Restart();
		}

		public ListView List
		{
			get { return Ui.Find<ListView>(Window.Form, "lvDownload"); }
		}

		public DownloadEntry[] Entries
		{
			get { return Window.Engine.GetAllEntries(EntryDirection.Download).Cast<DownloadEntry>().OrderBy(x => x.Index).ToArray(); }
		}

		public DownloadEntry Entry(Guid id)
		{
			return Entries.Single(x => x.Id == id);
		}

		/// <summary>
		/// Pastes the links into the Links Adder that File > Add links opens, recognizes them and
		/// queues them all; waits until the list shows every item.
		/// </summary>
		public DownloadEntry[] Add(params string[] links)
		{
			var known = Entries.Select(x => x.Id).ToArray();
			Window.Item("mnuFileAddLinks").PerformClick();
			var adder = Application.OpenForms.Cast<Form>().Single(x => x.Name == "AddLinksForm");
			Assert.Same(Window.Form, adder.Owner);
			Field<TextBox>(adder, "tbLinkPasteArea").Text = string.Join("\n", links);
			Field<Button>(adder, "btnManualFind").PerformClick();
			Field<Button>(adder, "btnRecognize").PerformClick();
			Until(() => Field<Thread>(adder, "current") == null && Field<Button>(adder, "btnQueueAll").Enabled);
			Field<Button>(adder, "btnQueueAll").PerformClick();
			adder.Close();
			Until(() => List.Items.Count == Entries.Length);
			return Entries.Where(x => !known.Contains(x.Id)).ToArray();
		}

		/// <summary>
		/// Selects the rows of the entries, as a click does.
		/// </summary>
		public void Select(params DownloadEntry[] entries)
		{
			foreach (ListViewItem item in List.Items)
				item.Selected = entries.Contains((DownloadEntry)item.Tag);
			Application.DoEvents();
		}

		public ToolStripMenuItem Item(string name)
		{
			return Field<ToolStripMenuItem>(Window.Get<ItemsControl>("ucItems"), name);
		}

		/// <summary>
		/// Opens the context menu, which enables its items and builds the submenus from the selection.
		/// </summary>
		public void Open()
		{
			var menu = List.ContextMenuStrip;
			menu.Show(List, Point.Empty);
			menu.Close();
		}

		/// <summary>
		/// Opens the menu and clicks the item (a name of ItemsControl's, or a built submenu item's
		/// text), answering the dialogs it opens.
		/// </summary>
		public void Click(string item, params Action<Form>[] answers)
		{
			Open();
			var target = item.StartsWith("ctx") ? Item(item) : List.ContextMenuStrip.Items.OfType<ToolStripMenuItem>()
				.SelectMany(x => x.DropDownItems.OfType<ToolStripMenuItem>()).First(x => x.Text == item);
			Assert.True(target.Enabled, item);
			Ui.Answer(target.PerformClick, answers);
		}

		public string[] Submenu(string item)
		{
			Open();
			return Item(item).DropDownItems.Cast<ToolStripItem>().Select(x => x.Text).ToArray();
		}

		/// <summary>
		/// Pumps the window's messages until the condition holds, at most 20 seconds; a message
		/// box shown meanwhile (a failure the window reports) fails the wait.
		/// </summary>
		public static void Until(Func<bool> condition)
		{
			var deadline = DateTime.Now.AddSeconds(20);
			string shown = null;
			Ui.Answer(() =>
			{
				while (shown == null && !condition())
				{
					Assert.True(DateTime.Now < deadline, "Timed out.");
					Application.DoEvents();
					Thread.Sleep(20);
				}
			}, box => { shown = Ui.MessageText(box); box.Close(); });
			Assert.Null(shown);
		}

		public static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		public void Dispose()
		{
			Delay = 0;
			try
			{
				foreach (var entry in Entries)
					Window.Engine.Stop(entry);
				Until(() => Entries.All(x => !x.CanBeStopped()));
			}
			finally
			{
				Window.Dispose();
				ended = true;
				site.Dispose();
				WebRequest.DefaultWebProxy = previousProxy;
			}
		}

		public static byte[] Data(string link)
		{
			var uri = new Uri(link);
			var size = uri.Query.StartsWith("?d=") ? uri.Query.Substring(3) : uri.Segments[2].TrimEnd('/');
			return Enumerable.Range(0, int.Parse(size) * 1000).Select(i => (byte)(i % 253)).ToArray();
		}

		private void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			var mega = request.Url.Query.StartsWith("?d=");
			if (request.Url.AbsolutePath == "/captcha")
			{
				var image = new MemoryStream();
				using (var bitmap = new Bitmap(60, 20))
					bitmap.Save(image, ImageFormat.Png);
				response.AddHeader("X-Captcha", "key");
				response.OutputStream.Write(image.ToArray(), 0, (int)image.Length);
				return;
			}
			if (!request.Url.AbsolutePath.StartsWith("/files/") && !mega)
			{
				response.StatusCode = 404;
				return;
			}
			if (mega && request.HttpMethod == "GET" && request.Headers["X-Captcha-Answer"] != Code)
			{
				response.StatusCode = 403;
				return;
			}
			var data = Data(request.Url.ToString());
			var range = request.Headers["Range"];
			var start = range == null ? 0 : int.Parse(range.Substring(6).TrimEnd('-'));
			response.StatusCode = start > 0 ? 206 : 200;
			response.AddHeader("Content-Disposition", "attachment; filename=\"" + (mega ? "mega-" + request.Url.Query.Substring(3) + ".bin" : request.Url.Segments.Last().TrimEnd('/')) + "\"");
			response.ContentLength64 = data.Length - start;
			if (request.HttpMethod != "GET")
				return;
			var run = generation;
			for (var offset = start; offset < data.Length; offset += 4096)
			{
				while (run != generation && !ended)
					Thread.Sleep(50);
				response.OutputStream.Write(data, offset, Math.Min(4096, data.Length - offset));
				Thread.Sleep(Delay);
			}
		}
	}
}
