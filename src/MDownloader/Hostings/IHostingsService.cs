using System;
using MDownloader.Hostings.Common;

namespace MDownloader.Hostings
{
	/// <summary>
	/// The one way to the hosting sites: lists the providers and hands each request to the
	/// provider its Provider id names.
	/// </summary>
	public interface IHostingsService
	{
		IHostingInfo[] GetAvailableProviders();

		/// <summary>
		/// Null for an unknown id.
		/// </summary>
		IHostingInfo GetProviderById(Guid id);

		/// <summary>
		/// The provider that takes this link, or null when none does.
		/// </summary>
		IHostingInfo Classify(string location);

		HostingAccount[] GetAvailableAccounts(IHostingInfo hosting);

		ResourceMetadata GetResourceMetadata(IRetrievable target, DownloadSpecification specification);

		/// <summary>
		/// Asks the specification's resumption factory for the start itself; see ResourceData.Size.
		/// </summary>
		ResourceData GetResourceData(IRetrievable target, DownloadSpecification specification);

		/// <summary>
		/// The absolute links a folder link lists.
		/// </summary>
		string[] GetLinks(IRetrievable target, DownloadSpecification specification);

		UploadResult UploadData(IUploadable target, UploadSpecification specification);
	}
}
