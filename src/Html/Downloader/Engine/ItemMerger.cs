/*
 * Picks, from a collection of download items, those that resemble a given item or resource by
 * name, by size or by both, as the mode flags select.
 */
using System.Collections.Generic;
using System.Linq;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
  internal sealed class ItemMerger
  {
    public DownloadItem[] GetSimilarItems(IEnumerable<DownloadItem> items, DownloadItem item, ItemSimilarityMode mode)
    {
      // Drops the item itself from the candidates so it never matches itself.
      return GetSimilarItems(items.Where(x => x != item), item.Name, item.Size, mode);
    }

    public DownloadItem[] GetSimilarItems(IEnumerable<DownloadItem> items, Resource resource, ItemSimilarityMode mode)
    {
      return GetSimilarItems(items, resource.Name, resource.Size, mode);
    }

    private DownloadItem[] GetSimilarItems(IEnumerable<DownloadItem> items, string name, DataSize size, ItemSimilarityMode mode)
    {
      // Each flag is an optional gate: without Name every name passes and without Size every size
      // passes, so a mode with neither flag returns all candidates.
      var data = items.Where(item => (mode & ItemSimilarityMode.Name) == 0 || (mode & ItemSimilarityMode.Name) == ItemSimilarityMode.Name && ResourceHelper.AreSimilarNames(name, item.Name))
                      .Where(item => (mode & ItemSimilarityMode.Size) == 0 || (mode & ItemSimilarityMode.Size) == ItemSimilarityMode.Size && DataSize.AreSimilar(size, item.Size));

      return data.ToArray();
    }
  }
}
