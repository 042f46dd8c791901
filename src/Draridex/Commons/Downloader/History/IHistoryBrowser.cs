using System;

namespace Draridex.Commons.Downloader.History
{
    public interface IHistoryBrowser
    {
        /// <summary>
        /// Null bounds leave the time range open on that side.
        /// </summary>
        HistoryPoint[] Get(Guid id, DateTime? from, DateTime? to, params HistoryTag[] tags);
        int Count<T>(Guid id, DateTime? from, DateTime? to, params HistoryTag[] tags);
    }
}
