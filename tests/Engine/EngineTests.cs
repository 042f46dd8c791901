using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using Xunit;

namespace Tests.Engine
{
	[Collection("Default proxy")]
	public sealed class EngineTests
	{
		private static readonly byte[] Data = Enumerable.Range(0, 600000).Select(i => (byte)(i % 253)).ToArray();
		private readonly ConcurrentQueue<long> starts = new ConcurrentQueue<long>();
		private int delay;

		[Fact]
		public void AddedLinksBecomeItemsWithTheirSourcesAndTheSameFileElsewhereJoinsThem()
		{
			using (var host = new EngineHost(Answer))
			{
				var entry = host.Add("report.bin", false, "http://rapidshare.com/files/1/report.bin");
				Assert.Equal(DownloadStatus.Stopped, entry.Status);
				Assert.Equal(Data.Length, entry.Size.GetBytes());
				Assert.Equal(new[] { ProviderInfo.Rapidshare }, entry.Resources.Select(x => x.Provider));

				var same = host.Add("report.bin", false, "http://uploading.com/files/u1/report.bin/");
				Assert.Equal(entry.Id, same.Id);
				Assert.Equal(2, same.Resources.Length);
				Assert.Single(host.Downloads);
			}
		}

		[Fact]
		public void StartedItemDownloadsToTheDestinationReportingProgressSpeedAndEstimate()
		{
			delay = 20;
			using (var host = new EngineHost(Answer))
			{
				var entry = host.Add("report.bin", true, "http://rapidshare.com/files/1/report.bin");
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
		/// The sites of the providers: a share link /files/N/NAME of each serves Data, with
		/// "Range: bytes=START-", slowed by delay milliseconds per 16 kB.
		/// </summary>
		private void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			if (!request.Url.AbsolutePath.StartsWith("/files/") || request.Url.AbsolutePath.Contains("gone"))
			{
				response.StatusCode = 404;
				return;
			}
			var range = request.Headers["Range"];
			var start = range == null ? 0 : int.Parse(range.Substring(6).TrimEnd('-'));
			response.StatusCode = start > 0 ? 206 : 200;
			response.AddHeader("Content-Disposition", "attachment; filename=\"report.bin\"");
			response.ContentLength64 = Data.Length - start;
			if (request.HttpMethod != "GET")
				return;
			starts.Enqueue(start);
			for (var offset = start; offset < Data.Length; offset += 16384)
			{
				response.OutputStream.Write(Data, offset, Math.Min(16384, Data.Length - offset));
				Thread.Sleep(delay);
			}
		}
	}
}
