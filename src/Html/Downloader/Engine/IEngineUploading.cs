/*
 * Upload-side operations. Create builds an UploadEntry from a specification, files and upload
 * points are added to or removed from an entry, and entries are started, stopped or removed.
 */
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Engine;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
	public interface IEngineUploading
	{
		UploadEntry Create(UploadEntrySpecification specification);

		void Remove(UploadEntry entry);

		void AddFile(UploadEntry entry, UploadFile file);
		void RemoveFile(UploadEntry entry, UploadFile file);

		void AddPoint(UploadEntry entry, UploadPoint point);
		void RemovePoint(UploadEntry entry, UploadPoint point);

		void Start(UploadEntry entry);
		void Stop(UploadEntry entry);
	}
}
