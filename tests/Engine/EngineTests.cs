using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Downloader;
using Draridex.Commons.Logging;
using Html.Downloader.Engine;
using Html.Downloader.Engine.Configuring;
using MDownloader.Engine.Common;
using MDownloader.Engine.Configuring;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using Xunit;

namespace Tests.Engine
{
	[Collection("Default proxy")]
	public sealed class EngineTests
	{
		/// <summary>
		/// 600000 bytes repeating every 253 values, a length that is not a power of two, so a chunk
		/// written at the wrong offset shows up as a mismatch when the whole file is compared.
		/// </summary>
		private static readonly byte[] Data = Enumerable.Range(0, 600000).Select(i => (byte)(i % 253)).ToArray();
		/// <summary>
		/// Offset of every GET the fake site answered, in order. Requests other than GET are not
		/// recorded.
		/// </summary>
		private readonly ConcurrentQueue<long> starts = new ConcurrentQueue<long>();
		/// <summary>
		/// Written by the test thread and read by the listener thread while serving. For example,
		/// 20 ms over the 37 chunks of 16 kB in Data slows a full download to about 0.74 s.
		/// </summary>
		private volatile int delay;
		private byte[] served = Data;
		private volatile bool gone;
		private byte[] uploaded;

		[Fact]
		public void AddedLinksBecomeItemsWithTheirSourcesAndTheSameFileElsewhereJoinsThem()
		{
			// xUnit builds a new instance for each test, so the fields above start fresh every
			// time.
			using (var host = new EngineHost(Answer))
			{
				var entry = host.Add("report.bin", false, "http://rapidshare.com/files/1/report.bin");
				Assert.Equal(DownloadStatus.Stopped, entry.Status);
				Assert.Equal(Data.Length, entry.Size.GetBytes());
				Assert.Equal(new[] { ProviderInfo.Rapidshare }, entry.Resources.Select(x => x.Provider));

				// The same file name from a second provider is added to the existing item as
				// another source instead of becoming a new item.
				var same = host.Add("report.bin", false, "http://uploading.com/files/u1/report.bin/");
				Assert.Equal(entry.Id, same.Id);
				Assert.Equal(2, same.Resources.Length);
				Assert.Single(host.Downloads);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void StartedItemDownloadsToTheDestinationReportingProgressSpeedAndEstimate(bool proxyOnly)
		{
			delay = 20;
			using (var host = new EngineHost(Answer))
			{
				if (proxyOnly)
				{
					var service = host.Container.GetService<IConfigurationService<Configuration>>();
					var configuration = service.GetConfiguration();
					configuration.Connections.ProxyPreferences = ConnectionsSection.Preferences.OnlyViaProxy;
					// Points the only allowed proxy at the fake site itself. Answer looks only at
					// the path, so it serves proxied requests the same way.
					configuration.Connections.SetProxies(new[] { new ConnectionsSection.ProxyDefinition("127.0.0.1", host.Site.Port, null, null) });
					service.Persist(configuration);
					host.Engine.UpdateConfiguration();
				}
				var entry = host.Add("report.bin", true, "http://rapidshare.com/files/1/report.bin");
				// Waits until the download is well under way but not yet done, so speed and
				// estimate have values.
				EngineHost.Until(() => host.Download(entry.Id).Progress.Value.GetBytes() > 100000);
				var running = host.Download(entry.Id);
				Assert.Equal(DownloadStatus.Downloading, running.Status);
				Assert.NotEqual(string.Empty, running.Speed.ToString());
				Assert.NotEqual(string.Empty, running.Estimate.ToString());
				EngineHost.Until(() => host.Download(entry.Id).Status == DownloadStatus.Finished);
				var done = host.Download(entry.Id);
				Assert.Equal(Path.Combine(host.Folder, "Done", "report.bin"), done.Destination);
				Assert.Equal(Data, File.ReadAllBytes(done.Destination));
			}
		}

		/// <summary>
		/// A large file served at full speed: the download spends most of its time writing the
		/// progress file, so a stop often comes while it does.
		/// </summary>
		[Fact]
		public void StoppedDownloadResumesFromWhereItStoppedEachTime()
		{
			// 60 MB of random bytes take about 3663 chunks, so each stop lands in the middle of
			// the download.
			served = new byte[60000000];
			new Random().NextBytes(served);
			var random = new Random();
			using (var host = new EngineHost(Answer))
			{
				var entry = host.Add("report.bin", true, "http://rapidshare.com/files/1/report.bin");
				var stops = new List<long> { 0 };
				for (var i = 0; i < 3; i++)
				{
					// Each round waits past the previous stop, so every resume fetches new bytes
					// before it is stopped again.
					EngineHost.Until(() => host.Download(entry.Id).Progress.Value.GetBytes() > stops.Last());
					// A random 0–29 ms wait varies the phase the stop lands in.
					Thread.Sleep(random.Next(30));
					host.Engine.Stop(host.Download(entry.Id));
					EngineHost.Until(() => host.Download(entry.Id).Status == DownloadStatus.Stopped);
					stops.Add(host.Download(entry.Id).Progress.Value.GetBytes().Value);
					// The progress file that a stop leaves is whole.
					XDocument.Load(Directory.GetFiles(host.Folder, "*.md.xml", SearchOption.AllDirectories).Single());
					host.Engine.Start(host.Download(entry.Id));
				}
				EngineHost.Until(() => host.Download(entry.Id).Status == DownloadStatus.Finished);
				// The site must have seen a GET at 0 and then one at each saved stop offset. A
				// resume that re-fetched bytes already written, or skipped some, breaks this.
				Assert.Equal(stops, starts);
				Assert.Equal(served, File.ReadAllBytes(host.Download(entry.Id).Destination));
			}
		}

		[Fact]
		public void PausedEngineStartsNoTaskUntilResumed()
		{
			using (var host = new EngineHost(Answer))
			{
				var entry = host.Add("report.bin", false, "http://rapidshare.com/files/1/report.bin");
				host.Engine.Pause();
				Assert.Equal(EngineStatus.Paused, host.Engine.Status);
				host.Engine.Start(entry);
				// Gives a paused engine time to start something. No GET may reach the site
				// meanwhile.
				Thread.Sleep(2500);
				Assert.Empty(starts);

				host.Engine.Resume();
				Assert.Equal(EngineStatus.Started, host.Engine.Status);
				EngineHost.Until(() => host.Download(entry.Id).Status == DownloadStatus.Finished);
			}
		}

		[Fact]
		public void OutputIsSavedAsACopyRelocatedAndCleared()
		{
			delay = 40;
			var elsewhere = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(elsewhere);
			using (var host = new EngineHost(Answer))
			{
				var entry = host.Add("report.bin", true, "http://rapidshare.com/files/1/report.bin");
				EngineHost.Until(() => host.Download(entry.Id).Progress.Value.GetBytes() > 100000);
				host.Engine.Stop(entry);
				EngineHost.Until(() => host.Download(entry.Id).Status == DownloadStatus.Stopped);
				var done = host.Download(entry.Id).Progress.Value.GetBytes().Value;

				var copy = Path.Combine(elsewhere, "copy.bin");
				host.Engine.Downloads.SaveOutputAs(entry, copy);
				// The copy holds exactly the bytes written before the stop.
				Assert.Equal(Data.Take((int)done), File.ReadAllBytes(copy));

				host.Engine.Downloads.RelocateTo(entry, elsewhere);
				host.Engine.Downloads.ClearOuput(host.Download(entry.Id));
				Assert.Equal(0, host.Download(entry.Id).Progress.Value.GetBytes());
				// After clearing, the new folder holds only the copy, with no partial output of
				// the item.
				Assert.Equal(new[] { "copy.bin" }, Directory.GetFiles(elsewhere).Select(Path.GetFileName));

				delay = 0;
				host.Engine.Start(host.Download(entry.Id));
				EngineHost.Until(() => host.Download(entry.Id).Status == DownloadStatus.Finished);
				Assert.Equal(Path.Combine(elsewhere, "report.bin"), host.Download(entry.Id).Destination);
				Assert.Equal(Data, File.ReadAllBytes(Path.Combine(elsewhere, "report.bin")));
				// Both downloads began at offset 0: the cleared item did not resume from its old
				// progress.
				Assert.Equal(new[] { 0L, 0L }, starts);
			}
			Directory.Delete(elsewhere, true);
		}

		[Fact]
		public void QueueIsLoadedAgainAfterARestart()
		{
			delay = 40;
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			DownloadEntry before;
			using (var host = new EngineHost(Answer, folder))
			{
				var entry = host.Add("report.bin", true, "http://rapidshare.com/files/1/report.bin", "http://uploading.com/files/u1/report.bin/");
				host.Engine.SetPriority(entry, DownloadPriority.Low);
				host.Engine.SetName(entry, "renamed.bin");
				EngineHost.Until(() => host.Download(entry.Id).Progress.Value.GetBytes() > 100000);
				// Shut while bytes are still arriving. The snapshot is taken afterwards and must
				// match what the next host loads.
				host.Shut();
				before = host.Download(entry.Id);
			}

			delay = 0;
			using (var host = new EngineHost(Answer, folder))
			{
				var after = host.Downloads.Single();
				Assert.Equal(new object[] { before.Id, "renamed.bin", DownloadPriority.Low, DownloadStatus.Stopped, before.Progress.Value, before.Destination },
					new object[] { after.Id, after.Name, after.Priority, after.Status, after.Progress.Value, after.Destination });
				Assert.Equal(before.Resources.Select(x => x.Location), after.Resources.Select(x => x.Location));

				host.Engine.Start(after);
				EngineHost.Until(() => host.Download(after.Id).Status == DownloadStatus.Finished);
				Assert.Equal(Data, File.ReadAllBytes(host.Download(after.Id).Destination));
			}
			Directory.Delete(folder, true);
		}

		[Fact]
		public void UploadKeepsItsLinksOverARestartAndAStoppedUploadEndsItsConnectionAndIsRemoved()
		{
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			var links = new[] { "http://uploading.com/files/up1/up.bin/", "http://uploading.com/files/up1/up2.bin/" };
			UploadEntrySpecification specification;
			UploadEntry upload;
			// Gives the uploading provider an account whose login and password Answer accepts.
			using (var host = new EngineHost(Answer, folder, config => ((IConfigurationSection)config).GetSubsections().OfType<AccountsSection>().Single(x => x.Id == ProviderInfo.Uploading)
				.SetAccounts(new[] { new HostingAccount(Guid.NewGuid(), "joe", "secret") })))
			{
				var files = new[] { "up.bin", "up2.bin" }.Select(x => Path.Combine(host.Folder, x)).ToArray();
				files.ToList().ForEach(x => File.WriteAllBytes(x, Data));
				var hosting = host.Engine.GetAvailableFileHostingProviders().Single(x => x.Id == ProviderInfo.Uploading);
				var account = host.Container.GetService<IHostingsService>().GetAvailableAccounts(hosting).Single();
				specification = new UploadEntrySpecification("mine");
				specification.AddFiles(files.Select(x => new UploadFile(Guid.NewGuid(), Path.GetFileName(x), x, new DataSize(DataSizeMode.Exact, Data.Length))).ToArray());
				specification.AddPoints(new[] { new UploadPoint(Guid.NewGuid(), new ProviderInfo(hosting.Id, hosting.Name, ProviderFlag.None), new AccountInfo(account.Id, account.Login)) });

				upload = host.Engine.Uploads.Create(specification);
				host.Engine.Uploads.Start(upload);
				EngineHost.Until(() => Upload(host, upload.Id).Status == UploadStatus.Finished);
				// Both files hold Data, so whichever body is stored last must equal it.
				Assert.Equal(Data, uploaded);
			}

			using (var host = new EngineHost(Answer, folder))
			{
				Assert.Equal(UploadStatus.Finished, Upload(host, upload.Id).Status);
				Assert.Equal(links, Upload(host, upload.Id).GetLinks().Select(x => x.Value.ToString()).OrderBy(x => x));

				// A site that takes the upload and does not answer.
				var site = new TcpListener(IPAddress.Loopback, 0);
				site.Start();
				// Process-wide setting that sends the next upload to the silent listener. This is
				// why the class sits in the "Default proxy" collection, so it does not run
				// alongside other tests of that collection.
				WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)site.LocalEndpoint).Port);
				var held = host.Engine.Uploads.Create(specification);
				host.Engine.Uploads.Start(held);
				using (var connection = site.AcceptTcpClient())
				{
					// Waits for bytes to be sent, so the stop comes in the middle of a transfer.
					EngineHost.Until(() => Upload(host, held.Id).Status == UploadStatus.Working && Upload(host, held.Id).Progress.Value.GetBytes() > 0);
					host.Engine.Uploads.Stop(held);
					var buffer = new byte[65536];
					// Read returns 0 only once the engine closes its end. The test fails if that
					// takes longer than 10 s after Stop.
					Assert.True(System.Threading.Tasks.Task.Run(() => { while (connection.GetStream().Read(buffer, 0, buffer.Length) > 0) { } }).Wait(10000));
				}
				site.Stop();
				EngineHost.Until(() => Upload(host, held.Id).Status == UploadStatus.Stopped);
				host.Engine.Uploads.Remove(held);
				// Only the finished upload remains. The stopped one is gone from the list.
				Assert.Equal(new[] { upload.Id }, host.Engine.GetAllEntries(EntryDirection.Upload).Select(x => x.Id));
			}
			Directory.Delete(folder, true);
		}

		[Fact]
		public void ListenersHearWhatHappensToItemsAndToTheConfiguration()
		{
			delay = 40;
			using (var host = new EngineHost(Answer))
			{
				var heard = new ConcurrentQueue<string>();
				var events = host.Engine.Events;
				events.ItemAdded += (s, e) => heard.Enqueue("added");
				events.ItemRemoved += (s, e) => heard.Enqueue("removed");
				events.ItemQueued += (s, e) => heard.Enqueue("queued");
				events.ItemStarted += (s, e) => heard.Enqueue("started");
				events.ItemStopped += (s, e) => heard.Enqueue("stopped");
				events.ItemChanged += (s, e) => heard.Enqueue("changed");
				events.ItemFinished += (s, e) => heard.Enqueue("finished");
				events.ConfigurationChanged += (s, e) => heard.Enqueue("configuration");

				var entry = host.Add("report.bin", true, "http://rapidshare.com/files/1/report.bin");
				EngineHost.Until(() => host.Download(entry.Id).Progress.Value.GetBytes() > 0);
				host.Engine.Stop(entry);
				EngineHost.Until(() => heard.Contains("stopped"));
				delay = 0;
				host.Engine.Start(host.Download(entry.Id));
				EngineHost.Until(() => heard.Contains("finished"));
				host.Engine.Remove(host.Download(entry.Id));
				host.Engine.UpdateConfiguration();
				// Distinct keeps first occurrences in order, so this checks the order in which
				// each event was first raised. "changed" is left out because it fires repeatedly
				// in between.
				Assert.Equal(new[] { "added", "queued", "started", "stopped", "finished", "removed", "configuration" },
					heard.Where(x => x != "changed").Distinct());
				Assert.Contains("changed", heard);
			}
		}

		[Fact]
		public void DeadLinksMarkTheirSourcesRemovedAndTheItemFailed()
		{
			using (var host = new EngineHost(Answer))
			{
				var failed = new ConcurrentQueue<Entry>();
				host.Engine.Events.ItemFailed += (s, e) => failed.Enqueue(e.Target);
				var entry = host.Add("report.bin", false, "http://rapidshare.com/files/1/report.bin", "http://uploading.com/files/u1/report.bin/");
				// From here on every share link answers 404.
				gone = true;
				var dead = new Uri("http://rapidshare.com/files/2/dead.bin");
				Assert.Null(host.Context.Analyze(host.Context.Classify(dead), dead));
				EngineHost.Until(() => host.Container.GetService<ILoggingManager>().GetAllEntries()
					.Any(x => x.Content == "Resource from 'Rapidshare' was not found; link='" + dead + "'."));
				host.Engine.Start(entry);
				EngineHost.Until(() => host.Download(entry.Id).Status == DownloadStatus.Failed);
				// Every source is marked Removed, including the second provider's.
				Assert.All(host.Download(entry.Id).Resources, x => Assert.Equal(ResourceStatus.Removed, x.Status));
				EngineHost.Until(() => failed.Any(x => x.Id == entry.Id));
			}
		}

		/// <summary>
		/// Looks the entry up by id on every call, so each check reads the engine's current list.
		/// </summary>
		private static UploadEntry Upload(EngineHost host, Guid id)
		{
			return host.Engine.GetAllEntries(EntryDirection.Upload).Cast<UploadEntry>().Single(x => x.Id == id);
		}

		/// <summary>
		/// The sites of the providers: a share link /files/N/NAME/ of each serves served (Data
		/// unless a test sets it) as NAME, with "Range: bytes=START-", slowed by delay
		/// milliseconds per 16 kB, until gone; an upload of joe's keeps the data and answers its
		/// links.
		/// </summary>
		private void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			if (request.Url.AbsolutePath == "/upload")
			{
				var body = new MemoryStream();
				request.InputStream.CopyTo(body);
				// Basic credentials are base64 of "login:password".
				if (request.Headers["Authorization"] != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("joe:secret")))
				{
					response.StatusCode = 401;
					return;
				}
				uploaded = body.ToArray();
				var name = request.QueryString["name"];
				// One line per link, each as key=URL, naming the uploaded file.
				var links = Encoding.UTF8.GetBytes("download=http://uploading.com/files/up1/" + name + "/\ndelete=http://uploading.com/delete/up1\n");
				response.OutputStream.Write(links, 0, links.Length);
				return;
			}
			if (!request.Url.AbsolutePath.StartsWith("/files/") || gone)
			{
				response.StatusCode = 404;
				return;
			}
			var range = request.Headers["Range"];
			// Only an open-ended range is expected. "bytes=" is 6 characters, so "bytes=1000-"
			// gives 1000.
			var start = range == null ? 0 : int.Parse(range.Substring(6).TrimEnd('-'));
			response.StatusCode = start > 0 ? 206 : 200;
			// The last segment without its trailing slash, so "/files/u1/report.bin/" gives
			// "report.bin".
			response.AddHeader("Content-Disposition", "attachment; filename=\"" + request.Url.Segments.Last().TrimEnd('/') + "\"");
			// Remaining length. For example, a start at 100000 of 600000 gives 500000.
			response.ContentLength64 = served.Length - start;
			// Requests other than GET, such as HEAD, get the headers only, which give the name and
			// size.
			if (request.HttpMethod != "GET")
				return;
			starts.Enqueue(start);
			for (var offset = start; offset < served.Length; offset += 16384)
			{
				response.OutputStream.Write(served, offset, Math.Min(16384, served.Length - offset));
				Thread.Sleep(delay);
			}
		}
	}
}
