using System;
using System.IO;
using System.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions;
using Draridex.Commons.IoC;
using Draridex.Commons.Logging;
using Html.Downloader.Engine;
using MDownloader.Hostings.Common;
using MDownloader.Hostings.Exceptions;

namespace MDownloader.Hostings
{
	/// <summary>
	/// The gateway to the three sites and their folder links. Picks the provider by the Provider
	/// id a request carries, records the bytes of data and uploads read in the speed history
	/// under the request's id (the item's) and the provider's id, and logs each request under
	/// Constants.Hostings tagged with the provider and the item.
	/// </summary>
	public sealed class HostingsService : IHostingsService
	{
		private readonly HttpHosting[] providers;
		private readonly IHistoryService history;
		private readonly ILogger logger;

		public HostingsService(IServiceContainer container)
		{
			history = container.GetService<IHistoryService>();
			logger = container.GetService<ILogger>();
			var lookup = container.GetService<IConfigurationLookup>();
			var sites = new SiteHosting[] { new RapidshareHosting(lookup), new MegauploadHosting(lookup, container), new UploadingHosting(lookup) };
			// The folder hosting goes last. Classify takes the first provider that handles a link,
			// so links a site handles never reach it.
			providers = sites.Concat(new HttpHosting[] { new LinkFolderHosting(sites) }).ToArray();
			// Values of a line never created are dropped; creating a line again changes nothing.
			history.Create(Constants.DownloadHistoryLineId, "Downloaded");
			history.Create(Constants.UploadHistoryLineId, "Uploaded");
		}

		public IHostingInfo[] GetAvailableProviders()
		{
			return providers.ToArray<IHostingInfo>();
		}

		public IHostingInfo GetProviderById(Guid id)
		{
			// Returns null for an unknown id, whereas Find throws.
			return providers.FirstOrDefault(provider => provider.Id == id);
		}

		public IHostingInfo Classify(string location)
		{
			Uri link;
			// A relative or unparsable location gives null instead of an exception.
			return Uri.TryCreate(location, UriKind.Absolute, out link) ? providers.FirstOrDefault(provider => provider.IsHandling(link)) : null;
		}

		public HostingAccount[] GetAvailableAccounts(IHostingInfo hosting)
		{
			return Find(hosting.Id).GetAccounts();
		}

		public ResourceMetadata GetResourceMetadata(IRetrievable target, DownloadSpecification specification)
		{
			var provider = Find(target.Provider);
			return Run(provider, target.Id, target.Name, "Metadata of " + target.Link, () => provider.GetMetadata(target.Link, specification.Proxy));
		}

		public ResourceData GetResourceData(IRetrievable target, DownloadSpecification specification)
		{
			var provider = Find(target.Provider);
			// Without a resumption, reading starts at byte 0.
			var range = specification.Resumption != null ? specification.Resumption.GetResumptionInfo() : new ResumptionInfo(0, null);
			var data = Run(provider, target.Id, target.Name, "Data of " + target.Link + " from " + range.Start, () => provider.GetData(target, specification.Proxy, range));
			// Bytes are registered as the caller reads the stream, so unread data is not counted.
			// Read failures happen after Run and are not logged by it.
			return new ResourceData(data.Size, Record(data.OpenStream(), Constants.DownloadHistoryLineId, target.Id, provider.Id));
		}

		public string[] GetLinks(IRetrievable target, DownloadSpecification specification)
		{
			var provider = Find(target.Provider);
			return Run(provider, target.Id, target.Name, "Links of " + target.Link, () => provider.GetLinks(target.Link, specification.Proxy));
		}

		public UploadResult UploadData(IUploadable target, UploadSpecification specification)
		{
			var provider = Find(target.Provider);
			// The item's log tag carries the Description, while the action text uses the Name.
			return Run(provider, target.Id, target.Description, "Upload of " + target.Name, () =>
			{
				var account = provider.GetAccounts().FirstOrDefault(x => x.Id == target.Account);
				// An account removed from the options can no longer log in.
				if (account == null)
					throw new AuthenticationException(target.Account.ToString());
				// The stream is monitored inside Run so upload bytes are tagged. The using
				// disposes it whether the upload succeeds or throws.
				using (var data = Record(target.OpenDataStream(), Constants.UploadHistoryLineId, target.Id, provider.Id))
					return provider.Upload(target, account, data, specification.Proxy);
			});
		}

		private HttpHosting Find(Guid id)
		{
			var provider = providers.FirstOrDefault(x => x.Id == id);
			if (provider == null)
				throw new ArgumentException("No hosting provider has the id " + id + ".");
			return provider;
		}

		/// <summary>
		/// Logs Debug before the call. On failure it logs a Warning with only the exception type
		/// name, then rethrows with the original stack trace.
		/// </summary>
		private T Run<T>(IHostingInfo provider, Guid item, string name, string action, Func<T> call)
		{
			var source = Constants.Hostings.Tag(new LogTag(provider.Id.ToString(), provider.Name), new LogTag(item.ToString(), name));
			logger.Log(source, LogLevel.Debug, action);
			try
			{
				return call();
			}
			catch (Exception ex)
			{
				logger.Log(source, LogLevel.Warning, string.Format("{0} failed: {1}", action, ex.GetType().Name));
				throw;
			}
		}

		private Stream Record(Stream stream, Guid line, Guid item, Guid provider)
		{
			// One tags array is shared by every registration from this stream.
			var tags = new[] { new HistoryTag(item), new HistoryTag(provider) };
			var monitored = stream.Monitor();
			monitored.DataRead += (sender, e) => history.Register(line, e.Bytes, tags);
			return monitored;
		}
	}
}
