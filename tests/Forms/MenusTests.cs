using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using Html.Downloader.Engine;
using Html.Downloader.Engine.Configuring;
using Html.Downloader.Forms;
using MDownloader.Engine.Common;
using MDownloader.Extensibility.Common;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using Tests.CommonsUi;
using Tests.Engine;
using Xunit;

namespace Tests.Forms
{
	/// <summary>
	/// The window's upload list menu, View, Action, Tools, Help, tray and status bar, driven as
	/// the window binds them; the sites and the update feed answer at a 127.0.0.1 listener set as
	/// the default proxy.
	/// </summary>
	[Collection("Forms")]
	public sealed class MenusTests : IDisposable
	{
		private static readonly byte[] Data = Enumerable.Range(0, 65536).Select(x => (byte)x).ToArray();
		/// <summary>
		/// Restored in Dispose, since the constructor replaces the process-wide default proxy.
		/// </summary>
		private readonly IWebProxy previousProxy = WebRequest.DefaultWebProxy;
		private readonly Site site;
		/// <summary>
		/// Written on the listener's pool threads and read by the test thread, hence volatile.
		/// </summary>
		private volatile bool hold, holding;
		private volatile string authorization;
		/// <summary>
		/// The default feed names an older version than the 1.0.0 the About box shows. The Help
		/// test replaces it before its window is built.
		/// </summary>
		private string feed = "<rss><channel><item><title>Html Downloader-0.9.5.0</title></item></channel></rss>";

		public MenusTests()
		{
			site = new Site(Answer);
			// Every WebRequest of the program now reaches the listener, whatever host it names.
			// This includes the update feed.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", site.Port);
		}

		public void Dispose()
		{
			// Cleared before the listener closes, so a held upload answer stops waiting instead of
			// sleeping out its ten seconds.
			hold = false;
			site.Dispose();
			WebRequest.DefaultWebProxy = previousProxy;
		}

		[Fact]
		public void UploadListMenuCreatesATaskWithChosenAccountsStartsShowsStopsAndRemovesTasks()
		{
			using (var window = new Window())
			{
				var service = window.Container.GetService<IConfigurationService<Configuration>>();
				var configuration = service.GetConfiguration();
				((IConfigurationSection)configuration).GetSubsections().OfType<AccountsSection>().Single(x => x.Id == ProviderInfo.Uploading)
					.SetAccounts(new[] { new HostingAccount(Guid.NewGuid(), "joe", "secret") });
				// Persisted before the window's dialogs open, so the account selector lists "joe".
				service.Persist(configuration);
				var path = Path.Combine(window.Folder, "up.bin");
				var exe = Path.Combine(window.Folder, "tool.exe");
				File.WriteAllBytes(path, Data);
				// Both files carry the same bytes. Only the extension decides which one is
				// refused.
				File.WriteAllBytes(exe, Data);
				var items = window.Get<ItemsControl>("ucItems");
				var list = Field<ListView>(items, "lvUpload");
				var menu = Field<ContextMenuStrip>(items, "ctxUpload");
				Func<string, ToolStripMenuItem> item = name => Field<ToolStripMenuItem>(items, name);
				// Tab 1 holds lvUpload; tab 0 holds lvDownload.
				Ui.Find<TabControl>(items, "tcMain").SelectedIndex = 1;

				string refused = null;
				// The handlers answer the windows in the order they appear: the task form, the
				// file dialog picking tool.exe, the refusal box, the file dialog picking up.bin,
				// then the account selector.
				Ui.Answer(() => Click(menu, item("ctxUploadNewTask")), details =>
				{
					Ui.Find<TextBox>(details, "tbName").Text = "mine";
					Ui.Find<Button>(details, "btnFilesAdd").PerformClick();
					// The refusal must be answered before the second Add opens the next file
					// dialog.
					Ui.WaitFor(() => refused != null);
					Ui.Find<Button>(details, "btnFilesAdd").PerformClick();
					Ui.Find<TabControl>(details, "tcMain").SelectedIndex = 1;
					Ui.Find<Button>(details, "btnProvidersAdd").PerformClick();
					Assert.Equal(new[] { "up.bin" }, Ui.Find<ListView>(details, "lvFiles").Items.Cast<ListViewItem>().Select(x => x.Text));
					Assert.Equal("joe", Ui.Find<ListView>(details, "lvProviders").Items.Cast<ListViewItem>().Single().SubItems[1].Text);
					Ui.Find<Button>(details, "btnOK").PerformClick();
				}, open => Ui.ChooseFile(open, exe), box => { refused = Ui.MessageText(box); box.Close(); }, open => Ui.ChooseFile(open, path), selector =>
				{
					var providers = Ui.Find<ComboBox>(selector, "cbProviders");
					Assert.Equal(3, providers.Items.Count);
					providers.SelectedItem = providers.Items.Cast<ProviderInfo>().Single(x => x.Id == ProviderInfo.Uploading);
					var accounts = Ui.Find<ListBox>(selector, "lbAccounts");
					accounts.SelectedItem = accounts.Items.Cast<AccountInfo>().Single(x => x.Name == "joe");
					Ui.Find<Button>(selector, "btnChoose").PerformClick();
					// A chosen account drops out of the list.
					Assert.Empty(accounts.Items);
					Ui.Find<Button>(selector, "btnClose").PerformClick();
				});
				Assert.Equal("Don't upload EXE files.", refused);
				Ui.WaitFor(() => list.Items.Count == 1);
				var row = list.Items[0];
				Assert.Equal("mine", row.Text);

				row.Selected = true;
				// A task that was never started offers no Stop.
				Assert.False(Opened(menu, item("ctxUploadStop")));
				Click(menu, item("ctxUploadStart"));
				Ui.WaitFor(() => Status(row) == UploadStatus.Finished);
				Assert.Equal(UploadStatus.Finished, Status(row));
				// The site records the header of the last upload. That header must carry joe's
				// stored password.
				Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("joe:secret")), authorization);
				Ui.Answer(() => Click(menu, item("ctxUploadDetails")), details =>
				{
					// An existing task's name can no longer be edited.
					Assert.True(Ui.Find<TextBox>(details, "tbName").ReadOnly);
					Ui.Find<TabControl>(details, "tcMain").SelectedIndex = 2;
					// The site builds this link from the name in the upload's query string.
					Assert.Equal("http://uploading.com/files/up1/up.bin/", Ui.Find<ListView>(details, "lvLinks").Items.Cast<ListViewItem>().Single().Text);
					details.Close();
				});

				// A second task, held at the site, is stopped, then removed; the finished one goes with Remove finished.
				var first = (UploadEntry)row.Tag;
				var specification = new UploadEntrySpecification("held");
				specification.AddFiles(first.GetFiles());
				specification.AddPoints(first.GetPoints());
				// Set before the task starts, so the site's answer to its upload waits.
				hold = true;
				window.Engine.Uploads.Create(specification);
				Ui.WaitFor(() => list.Items.Count == 2);
				// Deselected so the commands below reach the held task alone.
				row.Selected = false;
				var held = list.Items.Cast<ListViewItem>().Single(x => x.Text == "held");
				held.Selected = true;
				Click(menu, item("ctxUploadStart"));
				// `holding` proves the request reached the site and is being held, not merely
				// queued.
				Ui.WaitFor(() => holding && Status(held) == UploadStatus.Working);
				// A working task can't be removed until it is stopped.
				Assert.False(Opened(menu, item("ctxUploadRemove")));
				Click(menu, item("ctxUploadStop"));
				// Released only after Stop, so the task is still working when Stop is chosen.
				hold = false;
				Ui.WaitFor(() => Status(held) == UploadStatus.Stopped);
				Ui.Answer(() => Click(menu, item("ctxUploadRemove")), Window.Yes);
				Ui.WaitFor(() => list.Items.Count == 1);
				// Remove finished asks no question; the plain Remove above does.
				Click(menu, item("ctxUploadRemoveFinished"));
				Ui.WaitFor(() => list.Items.Count == 0);
				Assert.Empty(window.Engine.GetAllEntries(EntryDirection.Upload));
			}
		}

		[Fact]
		public void ViewAndActionMenusShowLogsGroupByStatusPauseTheEngineAndTheStatusBarAndChartShowTheHistory()
		{
			var module = new Module();
			// The module is registered before the engine starts, so its Start receives the context
			// used to queue below.
			using (var window = new Window(before: engine => engine.RegisterModule(module)))
			{
				var link = new Uri("http://rapidshare.com/files/1/report.bin");
				// Autostart lets the download run without a menu click.
				module.Context.Queue(new ResourceQueueSpecification("report.bin", null, null) { Autostart = true },
					new[] { module.Context.Analyze(module.Context.Classify(link), link) });
				var list = Field<ListView>(window.Get<ItemsControl>("ucItems"), "lvDownload");
				Ui.WaitFor(() => list.Items.Count == 1 && ((DownloadEntry)list.Items[0].Tag).Status == DownloadStatus.Finished);
				Assert.Equal(DownloadStatus.Finished, ((DownloadEntry)list.Items[0].Tag).Status);

				// 64 kB in the history, within the last 30 s.
				var downloaded = window.Item("stsDownloaded");
				// 65536 B / 1048576 = 0.0625, shown as "0.06 MB". 64 kB / 30 s = 2.13 kB/s.
				Ui.WaitFor(() => downloaded.Text == "0.06 MB | 2.13 kB/s");
				Assert.Equal("0.06 MB | 2.13 kB/s", downloaded.Text);
				var chart = Ui.Find<SpeedRateControl>(window.Form, "ucSpeed");
				if (!window.Get<Control>("pnlBottom").Visible)
					window.Item("tsbLogs").PerformClick();
				Ui.Find<TabControl>(window.Form, "tcBottom").SelectedTab = (TabPage)chart.Parent;
				Ui.WaitFor(() => chart.Visible);
				// kB per second over the last three minutes: the 64 kB fall in one or two seconds.
				Func<long> drawn = () => ((System.Collections.IEnumerable)Field<NPlot.StepPlot>(chart, "darea").OrdinateData).Cast<long>().Sum();
				Ui.WaitFor(() => drawn() >= 63);
				Assert.InRange(drawn(), 63, 64);
				// The green download line is drawn on the plot's surface.
				var surface = Field<Control>(chart, "ucPlot").Controls[0];
				using (var image = new Bitmap(surface.Width, surface.Height))
				{
					surface.DrawToBitmap(image, new Rectangle(Point.Empty, surface.Size));
					// Every pixel is compared against exact Color.Green.
					Assert.Contains(Color.Green.ToArgb(), Enumerable.Range(0, image.Width * image.Height).Select(i => image.GetPixel(i % image.Width, i / image.Width).ToArgb()));
				}

				var group = (ToolStripMenuItem)window.Item("mnuViewGroupByStatus");
				group.PerformClick();
				// One group per DownloadStatus name, in the enum's order.
				Assert.Equal(Enum.GetNames(typeof(DownloadStatus)), list.Groups.Cast<ListViewGroup>().Select(x => x.Header));
				Assert.Equal("Finished", list.Items[0].Group.Header);
				// A second click turns grouping off again.
				group.PerformClick();
				Assert.Empty(list.Groups);

				var pause = window.Item("mnuActionPauseEngine");
				var resume = window.Item("mnuActionResumeEngine");
				var status = window.Item("stsStatus");
				Assert.Equal("Started", status.Text);
				pause.PerformClick();
				Ui.WaitFor(() => status.Text == "Paused");
				// Only one of Pause and Resume is enabled at a time.
				Assert.Equal(new[] { false, true }, new[] { pause.Enabled, resume.Enabled });
				resume.PerformClick();
				Ui.WaitFor(() => status.Text == "Started");
				Assert.Equal(new[] { true, false }, new[] { pause.Enabled, resume.Enabled });

				// Logs of all, then of one provider: each item opens its window and closes it again.
				var all = (ToolStripMenuItem)window.Item("mnuViewShowLogsAll");
				all.PerformClick();
				Assert.True(all.Checked);
				Assert.Equal("Logs and statistics - All", Application.OpenForms.OfType<LogsForm>().Single().Text);
				all.PerformClick();
				Assert.False(all.Checked);
				Assert.Empty(Application.OpenForms.OfType<LogsForm>());
				var logs = (ToolStripMenuItem)window.Item("mnuViewShowLogs");
				var view = (ToolStripMenuItem)logs.OwnerItem;
				view.ShowDropDown();
				// View is opened and closed once before its provider entries are read. The main
				// menu still has its five items afterwards.
				view.HideDropDown();
				Assert.Equal(new[] { "File", "View", "Action", "Tools", "Help" }, window.Get<MenuStrip>("mnuMain").Items.Cast<ToolStripItem>().Select(x => x.Text.Replace("&", "")));
				// The first entry of the submenu is skipped; the rest are the providers, sorted by
				// name.
				var providers = logs.DropDownItems.OfType<ToolStripMenuItem>().Skip(1).ToArray();
				Assert.Equal(window.Container.GetService<IHostingsService>().GetAvailableProviders().Select(x => x.Name).OrderBy(x => x), providers.Select(x => x.Text));
				var rapidshare = providers.Single(x => x.Text == "Rapidshare");
				rapidshare.PerformClick();
				var form = Application.OpenForms.OfType<LogsForm>().Single();
				Assert.Equal("Logs and statistics - Rapidshare", form.Text);
				rapidshare.PerformClick();
				// The provider's item closes and disposes the window it opened.
				Assert.True(form.IsDisposed);
			}
		}

		[Fact]
		public void OptionsLoadEveryPageAndSaveWhatTheyChange()
		{
			using (var window = new Window())
			{
				var service = window.Container.GetService<IConfigurationService<Configuration>>();
				// The current value is read so that flipping it always makes a change to save.
				bool beep = service.GetConfiguration().General.BeepOnCaptcha;
				string refused = null;
				Guid[] tasks = null, providers = null;
				// Handlers answer, in order: Options, the proxy dialog opened by Add, and the box
				// refusing an empty proxy address.
				Ui.Answer(() => window.Item("mnuToolsOptions").PerformClick(), options =>
				{
					var tree = Ui.Find<TreeView>(options, "tvCategories");
					Func<TreeNode, Control> show = node =>
					{
						tree.SelectedNode = node;
						// Each page replaces the panel's single child.
						return Ui.Find<Panel>(options, "pnlCategoryContent").Controls.Cast<Control>().Single();
					};
					var general = show(tree.Nodes[0]);
					Assert.Equal(Path.Combine(window.Folder, "Done"), Ui.Find<TextBox>(general, "tbNewDownloadedFiles").Text);
					Ui.Find<CheckBox>(general, "cbBeepOnCaptcha").Checked = !beep;

					var connections = show(tree.Nodes[1]);
					Ui.Find<RadioButton>(connections, "rbProxyOnly").Checked = true;
					Ui.Find<Button>(connections, "btnAdd").PerformClick();
					Ui.Find<CheckBox>(connections, "cbAccelerationEnabled").Checked = true;
					Ui.Find<TextBox>(connections, "tbAccelerationConnections").Text = "3";
					Ui.Find<TextBox>(connections, "tbAccelerationThreshold").Text = "16";

					var scheduler = Ui.Find<ListView>(show(tree.Nodes[2]), "lvTasksPriorities");
					scheduler.Items[0].Selected = true;
					Ui.Find<Button>(scheduler.Parent, "btnTaskDown").PerformClick();
					// Read after the move, so the saved order is compared with what the page
					// shows.
					tasks = scheduler.Items.Cast<ListViewItem>().Select(x => ((Draridex.Commons.Downloader.Scheduler.ITaskSchedulerAlgorithmInfo)x.Tag).Id).ToArray();

					Assert.Equal(new[] { "FilesTube Searcher", "Release Database", "RSS Monitor" }, tree.Nodes[3].Nodes.Cast<TreeNode>().Select(x => x.Text));
					foreach (TreeNode node in tree.Nodes[3].Nodes)
						Assert.NotNull(show(node));

					var order = show(tree.Nodes[4]);
					Ui.Find<CheckBox>(order, "cbPriorityEnabled").Checked = true;
					var list = Ui.Find<ListView>(order, "lvProviders");
					list.Items[0].Selected = true;
					Ui.Find<Button>(order, "btnDown").PerformClick();
					providers = list.Items.Cast<ListViewItem>().Select(x => ((IHostingInfo)x.Tag).Id).ToArray();
					var accounts = (DataGridView)show(tree.Nodes[4].Nodes.Cast<TreeNode>().Single(x => x.Text == "Uploading")).Controls[0];
					accounts.Rows.Add("joe", "secret");
					Ui.Find<Button>(options, "btnOK").PerformClick();
				}, proxy =>
				{
					// The first OK has no address, which brings up the refusal box.
					Ui.Find<Button>(proxy, "btnOK").PerformClick();
					Ui.Find<TextBox>(proxy, "tbAddress").Text = "proxy.test";
					Ui.Find<TextBox>(proxy, "tbPort").Text = "8080";
					Ui.Find<Button>(proxy, "btnOK").PerformClick();
				}, box => { refused = Ui.MessageText(box); box.Close(); });
				Assert.Equal("Proxy address should be specified.", refused);

				var saved = service.GetConfiguration();
				Assert.Equal(!beep, saved.General.BeepOnCaptcha);
				Assert.Equal(MDownloader.Engine.Configuring.ConnectionsSection.Preferences.OnlyViaProxy, saved.Connections.ProxyPreferences);
				Assert.Equal("proxy.test:8080", string.Join(",", saved.Connections.GetProxies().Select(x => x.Address + ":" + x.Port)));
				Assert.Equal(new[] { 3, 16 }, new[] { saved.Connections.Acceleration.SimultanueousConnection, saved.Connections.Acceleration.AccelerationThreshold });
				// Only the listed algorithms are compared, as a prefix of the saved order.
				Assert.Equal(tasks, saved.Scheduler.GetAlgorithmsOrder().Take(tasks.Length));
				Assert.True(saved.Providers.IsProvidersPriorityEnabled());
				Assert.Equal(providers, saved.Providers.GetProvidersPriority());
				var hosting = window.Container.GetService<IHostingsService>().GetProviderById(ProviderInfo.Uploading);
				Assert.Equal("joe", window.Container.GetService<IHostingsService>().GetAvailableAccounts(hosting).Single().Login);
			}
		}

		[Fact]
		public void HelpShowsAboutANewerVersionIsOfferedAndTheTrayHidesShowsAndExits()
		{
			feed = "<rss><channel><item><title>Release notes</title></item><item><title>Html Downloader-1.1.2.0</title></item><item><title>Html Downloader-1.0.0.0</title></item></channel></rss>";
			using (var window = new Window())
			{
				// The first tick reads the feed; a click on the balloon runs Help > Homepage.
				var icon = window.Get<NotifyIcon>("niMain");
				Ui.WaitFor(() => Field<Action>(icon.Tag, "action") != null);
				// The balloon's action is bound to the Homepage item itself.
				Assert.Same(window.Item("mnuHelpHomepage"), Field<Action>(icon.Tag, "action").Target);
				Assert.DoesNotContain(window.Container.GetService<Draridex.Commons.Logging.ILoggingManager>().GetAllEntries(), x => x.Content.StartsWith("Checking new version failed"));

				Ui.Answer(() => window.Item("mnuHelpAbout").PerformClick(), about =>
				{
					Assert.Equal("MDownloader", Ui.Find<Label>(about, "lblName").Text);
					Assert.Contains("1.0.0", Ui.Find<Label>(about, "lblVersion").Text);
					Assert.Equal(window.Container.GetService<Draridex.Commons.Diagnostics.IApplicationInfoService>().GetHomepageLink(), Ui.Find<LinkLabel>(about, "llHomepage").Text);
					Ui.Find<Button>(about, "btnOK").PerformClick();
				});
				// These hand over to the desktop (a browser, a file manager), which Mono can't reach.
				Func<ToolStrip, string, string> bound = (strip, item) => Field<System.Collections.IDictionary>(strip.Tag, "commands")[window.Item(item)].GetType().Name;
				var menu = window.Get<MenuStrip>("mnuMain");
				Assert.Equal("GoToHomepageCommand", bound(menu, "mnuHelpHomepage"));
				Assert.Equal("DonateCommand", bound(menu, "mnuHelpDonate"));
				Assert.Equal("OpenDestinationFolderCommand", bound(menu, "mnuActionOpenDestinationFolder"));
				Assert.Equal("OpenDestinationFolderCommand", bound(window.Get<ToolStrip>("tsMain"), "tsbDestinationFolder"));

				var form = window.Form;
				// Show finds the window still minimised, as a window manager keeps it until it
				// restores it; the menu bar and the toolbar come back with the window.
				Ui.Minimise(form, held: true);
				Assert.False(form.Visible);
				window.Get<ContextMenuStrip>("ctxNotify").Items[0].PerformClick();
				Ui.Restored(form);
				// Lets the restore and the layout it triggers be processed before the checks.
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.Equal(FormWindowState.Normal, form.WindowState);
				Assert.True(menu.Visible && window.Get<ToolStrip>("tsMain").Visible);
				// The tray icon goes with the window; left to its finalizer it holds the process at exit.
				var gone = false;
				icon.Disposed += (sender, e) => gone = true;
				Ui.Answer(() => window.Item("ctxNotifyExit").PerformClick(), Window.Yes);
				Assert.True(form.IsDisposed);
				Assert.True(gone);
				// Exit from the tray stops the engine as File > Exit does.
				Assert.Equal(Draridex.Commons.Downloader.EngineStatus.Stopped, window.Engine.Status);
			}
		}

		/// <summary>
		/// A module that only keeps the engine context handed to Start, so the test can classify,
		/// analyze and queue links through it.
		/// </summary>
		private sealed class Module : IModule
		{
			public IEngineContext Context;

			public void Start(IEngineContext context)
			{
				Context = context;
			}

			public void ShutDown()
			{
			}
		}

		private static UploadStatus Status(ListViewItem row)
		{
			return ((UploadEntry)row.Tag).Status;
		}

		/// <summary>
		/// Opens the menu as a right click does (its binder sets each item's state) and tells
		/// whether the item is enabled.
		/// </summary>
		private static bool Opened(ContextMenuStrip menu, ToolStripItem item)
		{
			Ui.Call(menu, "OnOpening", new CancelEventArgs());
			return item.Enabled;
		}

		private static void Click(ContextMenuStrip menu, ToolStripItem item)
		{
			// A disabled item would ignore PerformClick. The assertion names the item instead of
			// letting the click pass silently.
			Assert.True(Opened(menu, item), item.Name);
			item.PerformClick();
		}

		private static T Field<T>(object target, string name)
		{
			// Finds instance fields declared on the target's own type only. An unknown name fails
			// with NullReferenceException.
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// The sites: a share link /files/... serves Data, an upload answers its links (or waits
		/// while held), the project's update feed answers feed; anything else is missing.
		/// </summary>
		private void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			byte[] body;
			if (request.Url.AbsolutePath == "/upload")
			{
				// The whole body is read before answering, so the client's upload completes.
				request.InputStream.CopyTo(Stream.Null);
				authorization = request.Headers["Authorization"];
				// Tells the test this request was held, not just that hold was set.
				holding = hold;
				// At most 200 × 50 ms = 10 s, even if hold is never cleared.
				for (var i = 0; hold && i < 200; i++)
					Thread.Sleep(50);
				body = Encoding.UTF8.GetBytes("download=http://uploading.com/files/up1/" + request.QueryString["name"] + "/\ndelete=http://uploading.com/delete/up1\n");
			}
			else if (request.Url.AbsolutePath.StartsWith("/files/"))
			{
				response.AddHeader("Content-Disposition", "attachment; filename=\"report.bin\"");
				body = Data;
			}
			else if (request.Url.Host == "htmldownloader.codeplex.com")
				body = Encoding.UTF8.GetBytes(feed);
			else
			{
				response.StatusCode = 404;
				// No body or length; the listener thread closes the response.
				return;
			}
			response.ContentLength64 = body.Length;
			// HEAD gets the length only.
			if (request.HttpMethod != "HEAD")
				response.OutputStream.Write(body, 0, body.Length);
		}
	}
}
