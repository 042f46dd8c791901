/*
 * Bundles a download entry with its tasks, classifications and known providers, and resolves which
 * provider serves a given resource.
 */
using System.Linq;

namespace MDownloader.Engine.Common {
	public sealed class DownloadEntryDetails {
		private readonly DownloadEntry entry;
		private readonly TaskInfo[] tasks;
		private readonly ProviderInfo[] providers;
		private readonly Classification[] classifications;

		public DownloadEntryDetails(DownloadEntry entry, TaskInfo[] tasks, ProviderInfo[] providers, Classification[] classifications) {
			this.entry = entry;
			this.tasks = tasks;
			this.providers = providers;
			this.classifications = classifications;
		}

		public DownloadEntry Entry { get { return this.entry; } }
		public TaskInfo[] Tasks { get { return this.tasks; } }
		public Classification[] Classifications { get { return this.classifications; } }

		/// <summary>
		/// Matches the resource's provider Guid against the provider list; First throws
		/// InvalidOperationException when no provider has that id.
		/// </summary>
		public ProviderInfo GetProviderFor(Resource resource) {
			return this.providers.First(x => x.Id == resource.Provider);
		}
	}
}
