using Draridex.Commons.Configuration;
using MDownloader.Engine.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// megaupload.com: share links /?d=id, folder links /?f=id; a share link carries no name, so
	/// the name comes from the site's Content-Disposition.
	/// </summary>
	public sealed class MegauploadHosting : SiteHosting
	{
		public MegauploadHosting(IConfigurationLookup lookup)
			: base(ProviderInfo.Megaupload, "Megaupload", "megaupload.com", @"^/\?d=\w+$", @"^/\?f=\w+$", 2000000, lookup)
		{
		}
	}
}
