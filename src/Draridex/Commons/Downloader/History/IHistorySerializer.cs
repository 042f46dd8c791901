using System.IO;

namespace Draridex.Commons.Downloader.History
{
    public interface IHistorySerializer
    {
        /// <summary>
        /// Writes and reads history lines; the two must use a matching format.
        /// </summary>
        void Serialize(Stream destination, HistoryLine[] lines);
        HistoryLine[] Deserialize(Stream source);
    }
}
