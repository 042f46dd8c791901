using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using Draridex.Commons.IoC;
using Html.Downloader;
using Html.Downloader.Engine;
using Html.Downloader.Engine.Configuring;
using MDownloader.Bootstrapping;
using Tests.CommonsUi;

namespace Tests.Forms
{
	/// <summary>
	/// The program as Program.Main starts it: the Bootstrapper's container over a fresh data folder
	/// (XDG_DATA_HOME, which Mono reads on each call; HOME it reads once) and the main window shown.
	/// Unless first is set the configuration is saved before, with the destination in the folder.
	/// Closing answers Yes to the confirmation.
	/// </summary>
	internal sealed class Window : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		public IServiceContainer Container;
		public IEngineService Engine;
		public MainForm Form;

		public Window(bool first = false, Action<IEngineService> before = null)
		{
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
			Container = new Bootstrapper().InitializeServiceContainer();
			if (!first)
			{
				var service = Container.GetService<IConfigurationService<Configuration>>();
				var configuration = service.GetConfiguration();
				configuration.General.SetDestinationFolder(Directory.CreateDirectory(Path.Combine(Folder, "Done")).FullName);
				service.Persist(configuration);
			}
			Engine = Container.GetService<IEngineService>();
			if (before != null)
				before(Engine);
			if (!first)
				Show();
		}

		public void Show()
		{
			Form = new MainForm(Container);
			Form.Show();
			Ui.WaitFor(() => Form.Visible);
		}

		/// <summary>
		/// Exits as File > Exit does and starts the program again over the same data folder.
		/// </summary>
		public void Restart()
		{
			Ui.Answer(() => Form.Close(), Yes);
			Container.Dispose();
			Container = new Bootstrapper().InitializeServiceContainer();
			Engine = Container.GetService<IEngineService>();
			Show();
		}

		public T Get<T>(string field)
		{
			return (T)typeof(MainForm).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
		}

		public ToolStripItem Item(string field)
		{
			return Get<ToolStripItem>(field);
		}

		public static void Yes(Form box)
		{
			box.Controls.OfType<Button>().Single(x => x.Text == "Yes").PerformClick();
		}

		public void Dispose()
		{
			if (Form != null && !Form.IsDisposed)
				Ui.Answer(() => Form.Close(), Yes);
			Container.Dispose();
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}
}
