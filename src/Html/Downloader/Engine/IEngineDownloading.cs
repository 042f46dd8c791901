/*
 * Operations on download entries: clearing, saving or relocating their output, setting their order
 * from an array, and mapping each DownloadStatus to a display Color.
 */
using System.Collections.Generic;
using System.Drawing;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
	public interface IEngineDownloading
	{
		void ClearOuput(DownloadEntry entry);
		void SaveOutputAs(DownloadEntry entry, string destination);
		void RelocateTo(DownloadEntry entry, string destination);
		void SetOrder(DownloadEntry[] order);

		IDictionary<DownloadStatus, Color> GetColouring();
	}
}
