using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using Draridex.Commons.Diagnostics;
using Draridex.Commons.Downloader;
using Html.Downloader;
using Html.Downloader.Engine.Configuring;
using MDownloader.Bootstrapping;
using Tests.CommonsUi;
using Xunit;

namespace Tests.Forms
{
	[Collection("Forms")]
	public class StartTests
	{
		[Fact]
		public void FirstStartOpensOptionsThenTheWindowAndExitAsksAndStopsTheEngine()
		{
			// A first start has no configuration, so Options opens before the window.
			using (var window = new Window(first: true))
			{
				Assert.False(window.Container.GetService<IApplicationInfoService>().IsAnotherInstanceRun());
				var service = window.Container.GetService<IConfigurationService<Configuration>>();
				string[] pages = null;
				// The configuration exists only once Options is confirmed, so the wait spans the
				// dialog.
				Ui.Answer(() => { window.Show(); Ui.WaitFor(() => service.Exists()); }, options =>
				{
					pages = Ui.Find<TreeView>(options, "tvCategories").Nodes.Cast<TreeNode>().Select(x => x.Text).ToArray();
					Ui.Find<Button>(options, "btnOK").PerformClick();
				});
				Assert.Equal(new[] { "General", "Connections", "Scheduler", "Modules", "Providers" }, pages);
				Assert.True(service.Exists());

				var form = window.Form;
				// The window's own buttons, then one per custom module (FilesTube, RSS Monitor, Release Database).
				Assert.Equal(new[] { "tsbAddLinks", "tsbQuickPaste", "tsbStartAll", "tsbStopAll", "tsbLogs", "tsbCaptchas", "tsbDestinationFolder", "tsbOptions", "", "", "" },
					window.Get<ToolStrip>("tsMain").Items.OfType<ToolStripButton>().Select(x => x.Name));
				Assert.Equal(new[] { "File", "View", "Action", "Tools", "Help" },
					window.Get<MenuStrip>("mnuMain").Items.Cast<ToolStripItem>().Select(x => x.Text.Replace("&", "")));
				Assert.Equal(new[] { "lvDownload", "lvUpload" }, Ui.Find<TabControl>(form, "tcMain").TabPages.Cast<TabPage>().Select(x => x.Controls[0].Name));
				Assert.Equal(new[] { "tpItemDetails", "tpLogs", "tpSpeed" }, Ui.Find<TabControl>(form, "tcBottom").TabPages.Cast<TabPage>().Select(x => x.Name));
				Assert.Equal(EngineStatus.Started, window.Engine.Status);

				// Declining keeps the window and the engine; Yes closes and stops it.
				Ui.Answer(() => window.Item("mnuFileExit").PerformClick(), box => box.Controls.OfType<Button>().Single(x => x.Text == "No").PerformClick());
				Assert.False(form.IsDisposed);
				Ui.Answer(() => window.Item("mnuFileExit").PerformClick(), Window.Yes);
				Assert.True(form.IsDisposed);
				Assert.Equal(EngineStatus.Stopped, window.Engine.Status);
			}
		}

		/// <summary>
		/// The program started as its own process holds its data folder; a copy over the same folder
		/// sees it (the check Program.Main makes before it shows its message and returns).
		/// </summary>
		[Fact]
		public void ASecondCopySeesTheFirstProcess()
		{
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			var lockFile = Path.Combine(folder, "MDownloader", "instance.lock");
			var start = new ProcessStartInfo("mono", "\"" + typeof(MainForm).Assembly.Location + "\"") { UseShellExecute = false };
			// The child keeps its data under this folder, so it can't meet a copy already running
			// for the user.
			start.EnvironmentVariables["XDG_DATA_HOME"] = folder;
			using (var first = Process.Start(start))
			{
				try
				{
					var deadline = DateTime.Now.AddSeconds(60);
					while (!File.Exists(lockFile) && DateTime.Now < deadline)
						Thread.Sleep(100);
					Thread.Sleep(1000);
					// This is the same lock file the first process created.
					using (var second = new ApplicationInfoService("MDownloader", null, null, lockFile))
						Assert.True(second.IsAnotherInstanceRun());
				}
				finally
				{
					// Killed in finally so the child never outlives the test. WaitForExit lets it
					// release the folder before the delete.
					first.Kill();
					first.WaitForExit();
					Directory.Delete(folder, true);
				}
			}
		}
	}
}
