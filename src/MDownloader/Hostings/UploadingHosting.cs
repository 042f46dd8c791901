using Draridex.Commons.Configuration;
using MDownloader.Engine.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// uploading.com: share links /files/id/name/, folder links /folders/id.
	/// </summary>
	public sealed class UploadingHosting : SiteHosting
	{
		public UploadingHosting(IConfigurationLookup lookup)
			: base(ProviderInfo.Uploading, "Uploading", "uploading.com", @"^/files/\w+/[^/?]+/?$", @"^/folders/\w+/?$", 1500000, lookup)
		{
		}
	}
}
