/*
 * The public engine facade, combining IEngine with deployment info. It exposes events and separate
 * download and upload sub-interfaces, plus entry queries, details, removal, source editing, start
 * and stop, naming, priority, module registration and a captcha-beep setting.
 */
using Draridex.Commons.Downloader;
using MDownloader.Engine.Common;
using Draridex.Commons.Downloader.Scheduler;

namespace Html.Downloader.Engine
{
	public interface IEngineService: IEngine, IDeploymentInfo
	{
		IEngineEvents Events { get; }

		IEngineDownloading Downloads { get; }
		IEngineUploading Uploads { get; }

		Entry[] GetAllEntries(EntryDirection direction);
		/// <summary>
		/// ItemSimilarityMode is a flag set, so Name, Size or All (both) can be requested; the
		/// overload below takes a Resource instead of an entry.
		/// </summary>
		DownloadEntry[] GetSimilarItems(DownloadEntry entry, ItemSimilarityMode mode);
		DownloadEntry[] GetSimilarItems(Resource resource, ItemSimilarityMode mode);

		DownloadEntryDetails GetDetails(DownloadEntry entry);

		void Remove(DownloadEntry entry);
		void RemoveAllFinished(EntryDirection direction);

		DownloadEntry MergeSources(DownloadEntry source, DownloadEntry destination);
		DownloadEntry RemoveSource(DownloadEntry entry, Resource source);
		DownloadEntry EnableSource(DownloadEntry entry, Resource source);
		DownloadEntry DisableSource(DownloadEntry entry, Resource source);

		void Start(Entry entry);
		void Stop(Entry entry);

		void SetName(DownloadEntry entry, string name);
		void SetPriority(DownloadEntry entry, DownloadPriority priority);

		void RegisterModule(MDownloader.Extensibility.Common.IModule module);

		bool IsBeepOnCaptchaEnabled();
	}
}
