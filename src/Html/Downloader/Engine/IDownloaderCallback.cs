/*
 * The environment handed to tasks. It logs, supplies the hostings gateway, and maps a URI to a
 * provider and then to a Resource; GetExternalLinksTask calls Classify before Analyze.
 */
using System;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Logging;

namespace Html.Downloader.Engine
{
	public interface IDownloaderCallback : IEnvironmentContext, ILogger
	{
		IHostingsService GetGateway();
		ProviderInfo Classify(Uri location);
		Resource Analyze(ProviderInfo provider, Uri location);
	}
}
