using System;

namespace Draridex.Commons.Downloader.History
{
    public interface IHistoryService : IHistoryBrowser
    {
        /// <summary>
        /// Creates a named series before values are registered under its id.
        /// </summary>
        void Create(Guid id, string name);
        void Register(Guid id, long value, params HistoryTag[] tags);
    }
}
