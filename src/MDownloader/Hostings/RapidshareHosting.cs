using Draridex.Commons.Configuration;
using MDownloader.Engine.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// rapidshare.com: share links /files/number/name, folder links /users/id.
	/// </summary>
	public sealed class RapidshareHosting : SiteHosting
	{
		public RapidshareHosting(IConfigurationLookup lookup)
			: base(ProviderInfo.Rapidshare, "Rapidshare", "rapidshare.com", @"^/files/\d+/[^/?]+$", @"^/users/\w+/?$", 2500000, lookup)
		{
		}
	}
}
