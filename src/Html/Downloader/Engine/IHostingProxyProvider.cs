/*
 * Maps a hosting provider's info to the HostingProxy used for it.
 */
using MDownloader.Hostings.Common;

namespace Html.Downloader.Engine
{
	public interface IHostingProxyProvider
	{
		HostingProxy GetProxy(IHostingInfo info);
	}
}
