using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Html.Downloader.Engine.Configuring;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Common;
using Tests.CommonsUi;
using Tests.Engine;

namespace Tests.Modules
{
	/// <summary>
	/// The engine with every module of the module service registered and started, as the main
	/// window does; the sites at a 127.0.0.1 listener: the FilesTube API (page size 4, keys "good"
	/// and the built-in one) and details pages, a links page on links.example.org and the hosting
	/// sites, whose files are 1000 bytes ("gone" in the path: 404, "slow": 3 s late).
	/// </summary>
	public sealed class ModuleHost : IDisposable
	{
		/// <summary>
		/// id | name | links of the details page ("gone": no page).
		/// </summary>
		private static readonly string[][] Catalog = Enumerable.Range(1, 14)
			.Select(i => new[] { "m" + i, "Sample.Movie.part" + i + ".rar", "http://rapidshare.com/files/" + i + "/Sample.Movie.part" + i + ".rar" })
			.Concat(new[]
			{
				new[] { "o1", "Open.Film.avi", "http://rapidshare.com/files/41/Open.Film.avi http://example.org/about.html" },
				new[] { "o2", "Open.Song.mp3", "" },
				new[] { "gone", "Open.Gone.zip", "" },
				new[] { "s12", "Show.S01E12.HDTV-A.avi", "" },
			}).ToArray();

		public ModuleHost()
		{
			Host = new EngineHost(Answer);
			Modules = Host.Container.GetService<IModuleService>();
			foreach (var module in Modules.GetAllModules())
				Host.Engine.RegisterModule(module.GetInstance());
		}

		public EngineHost Host { get; private set; }

		public IModuleService Modules { get; private set; }

		public IModuleManager Module(string name)
		{
			return Modules.GetAllModules().Single(x => x.Name == name);
		}

		public void Dispose()
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
				form.Dispose();
			((IDisposable)Modules).Dispose();
			Host.Dispose();
		}

		/// <summary>
		/// Loads the module's options page from the stored section, lets the test set it, saves
		/// the page into the section and stores the configuration, as the Options dialog does.
		/// </summary>
		public IConfigurationSection Configure(IModuleManager module, Action<Control> set)
		{
			var service = Host.Container.GetService<IConfigurationService<Configuration>>();
			var configuration = service.GetConfiguration();
			var section = Section(configuration, module.GetConfigurator().GetSectionDescriptor().Code);
			var page = module.GetConfigurator().GetSectionDescriptor().Control;
			new Form { Text = "Options", Controls = { page } }.Show();
			var configurator = typeof(IConfigurator<>).MakeGenericType(section.GetType());
			Invoke(configurator, "Load", page, section);
			set(page);
			Invoke(configurator, "Save", page, section);
			service.Persist(configuration);
			return Section(service.GetConfiguration(), section.Code);
		}

		private static IConfigurationSection Section(IConfigurationSection parent, string code)
		{
			return parent.Code == code ? parent : parent.GetSubsections().Select(x => Section(x, code)).FirstOrDefault(x => x != null);
		}

		private static void Invoke(Type type, string method, object target, object argument)
		{
			try
			{
				type.GetMethod(method).Invoke(target, new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public static T Get<T>(object target, string name)
		{
			var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name).GetValue(target));
		}

		/// <summary>
		/// Runs the command a context menu item is bound to, on the list's current selection.
		/// </summary>
		public static void Click(Form form, string menu, string item)
		{
			Get<ContextMenuStrip>(form, menu).Show(form, System.Drawing.Point.Empty);
			Get<ContextMenuStrip>(form, menu).Close();
			Get<ToolStripMenuItem>(form, item).PerformClick();
		}

		/// <summary>
		/// Pumps the window's messages until its worker thread (the field) is done.
		/// </summary>
		public static void Idle(Form form, string worker)
		{
			Ui.WaitFor(() => Get<Thread>(form, worker) == null);
			Application.DoEvents();
		}

		internal static void Answer(HttpListenerContext context)
		{
			var url = context.Request.Url;
			var response = context.Response;
			if (url.Host == "api.filestube.com")
			{
				var query = context.Request.QueryString;
				var hits = Catalog.Where(x => query["phrase"].Split(' ').All(w => x[1].ToLower().Contains(w.ToLower()))).ToArray();
				int page = int.Parse(query["page"]);
				var results = new XElement("results", new XElement("hitsTotal", hits.Length), new XElement("pageNumber", page),
					hits.Skip(page * 4 - 4).Take(4).Select((x, i) => new XElement("hits", new XAttribute("id", page * 4 - 3 + i),
						new XElement("name", x[1]), new XElement("address", "http://www.filestube.com/" + x[0] + "/go.html"),
						new XElement("details", "http://www.filestube.com/" + x[0] + "/details.html"), new XElement("size", "1 KB"),
						new XElement("added", new DateTime(2009, 4, 30).AddDays(-Array.IndexOf(Catalog, x)).ToString("s")))));
				var key = query["key"];
				Send(response, new XElement("answer", key == "good" || key == "YOUR_FILESTUBE_API_KEY" ? results : new XElement("message", "Invalid API key: " + key)).ToString());
			}
			else if (url.Host == "www.filestube.com")
			{
				var hit = Catalog.FirstOrDefault(x => url.AbsolutePath == "/" + x[0] + "/details.html" && x[0] != "gone");
				if (hit == null)
					response.StatusCode = 404;
				else
					Send(response, "<html><body><h1>" + hit[1] + "</h1><div class=\"file_details_title\"><a href=\"/s\">http://forum.example.org/" + hit[0] + ".html</a></div>"
						+ "<pre id=\"copy_paste_links\">" + hit[2].Replace(' ', '\n') + "</pre></body></html>");
			}
			else if (url.Host == "links.example.org")
			{
				Send(response, "<html><body><a href=\"http://rapidshare.com/files/31/a.rar\">a</a> <a href=\"http://example.org/x.html\">x</a>"
					+ "<p>mirror: http://rapidshare.com/files/32/b.rar</p></body></html>");
			}
			else if (url.AbsolutePath.StartsWith("/files/") && !url.AbsolutePath.Contains("gone"))
			{
				if (url.AbsolutePath.Contains("slow"))
					Thread.Sleep(3000);
				response.ContentLength64 = 1000;
				if (context.Request.HttpMethod == "GET")
					response.OutputStream.Write(new byte[1000], 0, 1000);
			}
			else
			{
				response.StatusCode = 404;
			}
		}

		private static void Send(HttpListenerResponse response, string text)
		{
			var data = Encoding.UTF8.GetBytes(text);
			response.ContentLength64 = data.Length;
			response.OutputStream.Write(data, 0, data.Length);
		}
	}
}
