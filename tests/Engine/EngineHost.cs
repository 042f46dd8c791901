using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Draridex.Commons.Analytics.Eqatec;
using Draridex.Commons.Configuration.Impl;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.IoC.Impl;
using Draridex.Commons.Logging.Impl;
using Draridex.Commons.Repository;
using Draridex.Commons.Repository.Impl;
using Html.Downloader.Engine;
using Html.Downloader.Engine.Classifying;
using Html.Downloader.Engine.Configuring;
using Html.Downloader.Engine.Impl;
using MDownloader.Engine.Common;
using MDownloader.Extensibility.Common;
using MDownloader.Extensibility.Core;
using MDownloader.Hostings;
using Xunit;

namespace Tests.Engine
{
	/// <summary>
	/// The engine as the program builds it: a service container with what the Downloader
	/// resolves, in the order the bootstrapper registers it, over a data folder; the hosting sites
	/// reached as the default proxy at a 127.0.0.1 listener. Context is the IEngineContext the
	/// engine hands a module, as the add-links module gets it.
	/// </summary>
	public sealed class EngineHost : IDisposable, IModule
	{
		private readonly IWebProxy previousProxy = WebRequest.DefaultWebProxy;

		public EngineHost(Action<HttpListenerContext> answer, string folder = null, Action<Configuration> configure = null)
		{
			Folder = folder ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(Folder);
			Site = new Site(answer);
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", Site.Port);

			var repository = new FolderRepositoryService(Folder);
			var service = new FileBasedConfigurationService<Configuration>(repository, new RepositoryPointcut("Configuration.xml"));
			Container = new ServiceContainer();
			Container.RegisterService(repository);
			Container.RegisterService(service);
			Container.RegisterService(new InMemoryLoggingManager());
			Container.RegisterService(new HistoryService(null, null, null));
			Container.RegisterService(new EqatecAnalyticsService("tests"));
			Container.RegisterService(new ClassificationService());
			Container.RegisterService(new HostingsService(Container));
			Container.RegisterService(new HostingProxyProvider(service));
			Container.RegisterService(new ModuleService(typeof(IEngineService).Assembly, Container));

			var configuration = service.GetConfiguration();
			configuration.General.SetDestinationFolder(Path.Combine(Folder, "Done"));
			Directory.CreateDirectory(configuration.General.GetDestinationFolder());
			if (configure != null)
				configure(configuration);
			service.Persist(configuration);

			Engine = new DownloaderFactory().Create(Container);
			Engine.RegisterModule(this);
			Engine.UpdateConfiguration();
			Engine.Start();
		}

		public string Folder { get; private set; }

		public ServiceContainer Container { get; private set; }

		public IEngineService Engine { get; private set; }

		public IEngineContext Context { get; private set; }

		public Site Site { get; private set; }

		public DownloadEntry[] Downloads
		{
			get { return Engine.GetAllEntries(EntryDirection.Download).Cast<DownloadEntry>().ToArray(); }
		}

		public DownloadEntry Download(Guid id)
		{
			return Downloads.Single(x => x.Id == id);
		}

		/// <summary>
		/// Classifies and analyses each link and queues what it finds under the name.
		/// </summary>
		public DownloadEntry Add(string name, bool autostart, params string[] links)
		{
			var known = Downloads.Select(x => x.Id).ToArray();
			var resources = links.Select(link => new Uri(link)).Select(link => Context.Analyze(Context.Classify(link), link)).ToArray();
			Assert.DoesNotContain(null, resources);
			Context.Queue(new ResourceQueueSpecification(name, null, null) { Autostart = autostart }, resources);
			return Downloads.Single(x => !known.Contains(x.Id) || resources.Any(r => x.Resources.Any(s => s.Location == r.Location)));
		}

		/// <summary>
		/// Waits for a state of the engine, at most 20 seconds.
		/// </summary>
		public static void Until(Func<bool> condition)
		{
			var deadline = DateTime.Now.AddSeconds(20);
			while (!condition())
			{
				Assert.True(DateTime.Now < deadline, "Timed out.");
				Thread.Sleep(50);
			}
		}

		/// <summary>
		/// Stops every item and waits until none has a task left, then stops the engine.
		/// </summary>
		public void Shut()
		{
			foreach (var entry in Engine.GetAllEntries(EntryDirection.All))
				Engine.Stop(entry);
			Until(() => Downloads.All(x => x.Status != DownloadStatus.Downloading && x.Status != DownloadStatus.Queued)
				&& Engine.GetAllEntries(EntryDirection.Upload).Cast<UploadEntry>().All(x => x.Status != UploadStatus.Working && x.Status != UploadStatus.Queued));
			Engine.Stop();
		}

		public void Dispose()
		{
			if (Engine.Status != Draridex.Commons.Downloader.EngineStatus.Stopped)
				Shut();
			Site.Dispose();
			WebRequest.DefaultWebProxy = previousProxy;
		}

		void IModule.Start(IEngineContext context)
		{
			Context = context;
		}

		void IModule.ShutDown()
		{
		}
	}

	/// <summary>
	/// The hosting sites, reached as a proxy at 127.0.0.1; Mono's HttpListener takes requests
	/// for any host only under a wildcard prefix.
	/// </summary>
	public sealed class Site : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();

		public Site(Action<HttpListenerContext> answer)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://*:" + Port + "/");
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch (Exception) { return; }
					ThreadPool.QueueUserWorkItem(state => { try { answer(context); context.Response.Close(); } catch (Exception) { } });
				}
			}) { IsBackground = true }.Start();
		}

		public int Port { get; private set; }

		public void Dispose()
		{
			listener.Close();
		}
	}
}
