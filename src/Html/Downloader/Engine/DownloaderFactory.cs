/*
 * Creates the engine service by wrapping the given service container in an Impl.Downloader; Source
 * is the shared log source for engine messages.
 */
using MDownloader.Engine.Impl;
using Draridex.Commons.IoC;
using Draridex.Commons.Logging;

namespace Html.Downloader.Engine
{
	public sealed class DownloaderFactory
	{
		public static readonly LogSource Source = new LogSource("ENGINE", "Engine");

		public IEngineService Create(IServiceContainer container)
		{
			return new Impl.Downloader(container);
		}
	}
}
