using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Draridex.Commons.Configuration;
using Draridex.Commons.Configuration.Impl;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.IoC.Impl;
using Draridex.Commons.Logging;
using Draridex.Commons.Logging.Impl;
using Draridex.Commons.Repository;
using Draridex.Commons.Repository.Impl;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using MDownloader.Hostings.Exceptions;
using Xunit;

namespace Tests.Hostings
{
	/// <summary>
	/// One test sets the process-wide default proxy, so these run apart from other test classes.
	/// </summary>
	[CollectionDefinition("Default proxy", DisableParallelization = true)]
	public sealed class DefaultProxyCollection
	{
	}

	[Collection("Default proxy")]
	public sealed class HostingsTests : IDisposable
	{
		/// <summary>
		/// 1000 bytes with period 251, so a read starting at the wrong offset differs from
		/// Data.Skip(start).
		/// </summary>
		private static readonly byte[] Data = Enumerable.Range(0, 1000).Select(i => (byte)(i % 251)).ToArray();
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		private readonly HistoryService history = new HistoryService(null, null, null);
		private readonly InMemoryLoggingManager logs = new InMemoryLoggingManager();
		private readonly FileBasedConfigurationService<Config> configurationService;
		private readonly HostingsService gateway;
		private byte[] uploaded;

		public HostingsTests()
		{
			Directory.CreateDirectory(folder);
			// Configuration.xml lives in the per-test folder that Dispose removes.
			configurationService = new FileBasedConfigurationService<Config>(new FolderRepositoryService(folder), new RepositoryPointcut("Configuration.xml"));
			var container = new ServiceContainer();
			container.RegisterService<IHistoryService>(history);
			container.RegisterService<ILoggingManager>(logs);
			container.RegisterService(configurationService);
			gateway = new HostingsService(container);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		[Fact]
		public void LinksOfEachSiteGoToItsProviderAndForeignLinksToNone()
		{
			Assert.Equal(ProviderInfo.Rapidshare, gateway.Classify("http://rapidshare.com/files/7/a.bin").Id);
			Assert.Equal(ProviderInfo.Megaupload, gateway.Classify("http://www.megaupload.com/?d=QX12").Id);
			Assert.Equal(ProviderInfo.Uploading, gateway.Classify("http://uploading.com/files/ab12/a.bin/").Id);
			Assert.Equal(LinkFolderHosting.FoldersId, gateway.Classify("http://rapidshare.com/users/f1").Id);
			// A host merely starting with the site's name belongs to no provider.
			Assert.Null(gateway.Classify("http://rapidshare.com.example.org/files/7/a.bin"));
			Assert.Null(gateway.Classify("http://example.org/files/7/a.bin"));
		}

		[Fact]
		public void ShareLinkGivesNameSizeAndDataFromZeroAndFromAnOffsetRecordedUnderTheItem()
		{
			using (var site = new Site(Answer))
			{
				var link = Link("http://rapidshare.com/files/7/a.bin", ProviderInfo.Rapidshare);
				var metadata = gateway.GetResourceMetadata(link, new DownloadSpecification(site.Proxy, null));
				Assert.Equal("report 7.bin", metadata.Name);
				Assert.Equal(Data.Length, metadata.Size);
				Assert.Equal(Data, Read(link, site.Proxy, 0));
				Assert.Equal(Data.Skip(600), Read(link, site.Proxy, 600));
				Assert.Throws<NotFoundException>(() => gateway.GetResourceMetadata(Link("http://rapidshare.com/files/8/gone.bin", ProviderInfo.Rapidshare), new DownloadSpecification(site.Proxy, null)));

				// 1000 bytes from zero plus 400 from offset 600 gives 1400. The metadata request
				// adds nothing.
				Assert.Equal(Data.Length + 400, history.Get(Constants.DownloadHistoryLineId, null, null, new HistoryTag(link.Id)).Sum(x => x.Value));
				Assert.Empty(history.Get(Constants.DownloadHistoryLineId, null, null, new HistoryTag(Guid.NewGuid())));
				Assert.Contains(logs.GetAllEntries(Constants.Hostings), x => x.Source.Tags.Contains(new LogTag(ProviderInfo.Rapidshare.ToString(), null)));
			}
		}

		[Fact]
		public void FolderLinkExpandsIntoItsFileLinksThroughTheRequestOrTheDefaultProxy()
		{
			using (var site = new Site(Answer))
			{
				var folderLink = Link("http://rapidshare.com/users/f1", LinkFolderHosting.FoldersId);
				var expected = new[] { "http://rapidshare.com/files/7/a.bin", "http://www.megaupload.com/?d=QX12" };
				Assert.Equal(expected, gateway.GetLinks(folderLink, new DownloadSpecification(site.Proxy, null)));

				var previous = WebRequest.DefaultWebProxy;
				// With no proxy in the request, the provider falls back to this default.
				WebRequest.DefaultWebProxy = new WebProxy(site.Proxy.Address, site.Proxy.Port);
				try
				{
					Assert.Equal(expected, gateway.GetLinks(folderLink, new DownloadSpecification(null, null)));
				}
				finally
				{
					WebRequest.DefaultWebProxy = previous;
				}
			}
		}

		[Fact]
		public void UploadToAnAccountGivesItsLinksAndARefusedLoginRaises()
		{
			var configuration = configurationService.GetConfiguration();
			var section = ((IConfigurationSection)configuration).GetSubsections().OfType<AccountsSection>().Single(x => x.Id == ProviderInfo.Uploading);
			// Only "joe" is accepted by the site; "ann" is refused.
			section.SetAccounts(new[] { new HostingAccount(Guid.NewGuid(), "joe", "secret"), new HostingAccount(Guid.NewGuid(), "ann", "guess") });
			configurationService.Persist(configuration);
			var accounts = gateway.GetAvailableAccounts(gateway.GetProviderById(ProviderInfo.Uploading));

			using (var site = new Site(Answer))
			{
				// The space goes out as %20, matching the site's upload case. The unset
				// description is sent empty.
				var file = new File { Id = Guid.NewGuid(), Name = "a b.bin", Size = Data.Length, Provider = ProviderInfo.Uploading, Account = accounts.Single(x => x.Login == "joe").Id };
				var result = gateway.UploadData(file, new UploadSpecification(site.Proxy));
				Assert.Equal(new Uri("http://uploading.com/files/up1/a b.bin/"), result.DownloadLink);
				Assert.Equal(new Uri("http://uploading.com/delete/up1"), result.DeleteLink);
				Assert.Equal(Data, uploaded);
				Assert.Equal(Data.Length, history.Get(Constants.UploadHistoryLineId, null, null, new HistoryTag(file.Id)).Sum(x => x.Value));

				file.Account = accounts.Single(x => x.Login == "ann").Id;
				// The site's 401 surfaces as an AuthenticationException naming the refused login.
				Assert.Equal("ann", Assert.Throws<AuthenticationException>(() => gateway.UploadData(file, new UploadSpecification(site.Proxy))).Username);
			}
		}

		[Fact]
		public void BusyAndSilentSitesRaiseTheirHostingExceptions()
		{
			using (var site = new Site(Answer))
			{
				Assert.Throws<TemporarilyUnavailableException>(() => gateway.GetResourceData(Link("http://rapidshare.com/files/9/busy", ProviderInfo.Rapidshare), new DownloadSpecification(site.Proxy, null)));
				((HttpHosting)gateway.GetProviderById(LinkFolderHosting.FoldersId)).Timeout = 300;
				Assert.Throws<MDownloader.Hostings.Exceptions.TimeoutException>(() => gateway.GetLinks(Link("http://uploading.com/folders/slow", LinkFolderHosting.FoldersId), new DownloadSpecification(site.Proxy, null)));
			}
		}

		[Fact]
		public void OptionsPageKeepsEachAccountItsId()
		{
			var page = (IConfigurator<AccountsSection>)gateway.GetProviderById(ProviderInfo.Rapidshare).GetSectionDescriptor().Control;
			var section = new AccountsSection(ProviderInfo.Rapidshare, "RAPIDSHARE");
			var account = new HostingAccount(Guid.NewGuid(), "joe", "secret");
			section.SetAccounts(new[] { account });
			page.Load(section);
			// The section is emptied between Load and Save, so the saved account can only come
			// from the page.
			section.SetAccounts(new HostingAccount[0]);
			page.Save(section);
			var saved = section.GetAccounts().Single();
			Assert.Equal(new object[] { account.Id, "joe", "secret" }, new object[] { saved.Id, saved.Login, saved.Password });
		}

		/// <summary>
		/// The sites as the providers expect them (see SiteHosting and LinkFolderHosting).
		/// </summary>
		private void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			switch (request.Url.PathAndQuery)
			{
				case "/files/7/a.bin":
					// "bytes=600-" → Substring(6) gives "600-" → TrimEnd gives 600.
					var start = request.Headers["Range"] == null ? 0 : int.Parse(request.Headers["Range"].Substring(6).TrimEnd('-'));
					response.StatusCode = start > 0 ? 206 : 200;
					response.AddHeader("Content-Disposition", "attachment; filename=\"report 7.bin\"");
					response.ContentLength64 = Data.Length - start;
					// HEAD gets the headers and length only.
					if (request.HttpMethod == "GET")
						response.OutputStream.Write(Data, start, Data.Length - start);
					break;
				case "/users/f1":
					Write(response, "http://rapidshare.com/files/7/a.bin\nhttp://www.megaupload.com/?d=QX12\n");
					break;
				case "/files/9/busy":
					response.StatusCode = 503;
					break;
				case "/folders/slow":
					Thread.Sleep(2000);
					break;
				case "/upload?name=a%20b.bin&description=":
					var body = new MemoryStream();
					// The body is read before the credentials are checked, so a refused upload
					// still sends in full.
					request.InputStream.CopyTo(body);
					if (request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("joe:secret")))
					{
						response.StatusCode = 401;
						break;
					}
					uploaded = body.ToArray();
					Write(response, "download=http://uploading.com/files/up1/a b.bin/\ndelete=http://uploading.com/delete/up1\n");
					break;
				default:
					response.StatusCode = 404;
					break;
			}
		}

		private static void Write(HttpListenerResponse response, string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		private byte[] Read(IRetrievable link, Proxy proxy, long start)
		{
			using (var data = gateway.GetResourceData(link, new DownloadSpecification(proxy, new From(start))))
			using (var output = new MemoryStream())
			{
				data.OpenStream().CopyTo(output);
				// Size counts the bytes left from the offset: 1000 − 600 = 400.
				Assert.Equal(Data.Length - start, data.Size);
				return output.ToArray();
			}
		}

		private static Target Link(string link, Guid provider)
		{
			return new Target { Id = Guid.NewGuid(), Name = "item", Provider = provider, Link = new Uri(link) };
		}

		public sealed class Config : ConfigurationBase
		{
			protected override Guid GetId()
			{
				// A fixed id, so every instance names the same configuration.
				return new Guid("{6F1D2C1E-0B7A-4C55-9E2B-1A0C6E3D9F41}");
			}
		}

		private sealed class Target : IRetrievable
		{
			public Guid Id { get; set; }
			public string Name { get; set; }
			public Guid Provider { get; set; }
			public Uri Link { get; set; }
		}

		private sealed class File : IUploadable
		{
			public Guid Id { get; set; }
			public string Name { get; set; }
			public string Description { get; set; }
			public long Size { get; set; }
			public Guid Provider { get; set; }
			public Guid Account { get; set; }

			public Stream OpenDataStream()
			{
				// A fresh stream per call, so each upload reads from the first byte.
				return new MemoryStream(Data);
			}
		}

		private sealed class From : IResumptionInfoFactory
		{
			private readonly long start;

			public From(long start)
			{
				this.start = start;
			}

			public ResumptionInfo GetResumptionInfo()
			{
				// Resumes at the given offset.
				return new ResumptionInfo(start, null);
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// A web site that the providers reach as their proxy at 127.0.0.1. A proxy gets requests
		/// for any host, which Mono's HttpListener takes only under a wildcard prefix.
		/// </summary>
		private sealed class Site : IDisposable
		{
			private readonly HttpListener listener = new HttpListener();

			public Site(Action<HttpListenerContext> answer)
			{
				// Port 0 lets the system pick a free port. The probe is stopped so the listener
				// can take that port.
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				var port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				listener.Prefixes.Add("http://*:" + port + "/");
				listener.Start();
				Proxy = new Proxy("127.0.0.1", port);
				new Thread(() =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext context;
						// GetContext throws once Dispose closes the listener, which ends this
						// thread.
						try { context = listener.GetContext(); } catch (Exception) { return; }
						// Each request runs on a pool thread, so a held or slow answer doesn't
						// block others. Failures are dropped, and Close sends the answer.
						ThreadPool.QueueUserWorkItem(state => { try { answer(context); context.Response.Close(); } catch (Exception) { } });
					}
				}) { IsBackground = true }.Start();
			}

			public Proxy Proxy { get; private set; }

			public void Dispose()
			{
				listener.Close();
			}
		}
	}
}
