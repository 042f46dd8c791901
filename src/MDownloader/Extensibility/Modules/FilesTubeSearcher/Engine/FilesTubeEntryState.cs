using System;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    /// <summary>
    /// Indicates state of file managed by <c>FilesTube</c> searcher.
    /// </summary>
    [Flags]
    internal enum FilesTubeEntryState
    {
        /// <summary>
        /// Nothing parsed yet.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that file is being analyzed.
        /// </summary>
        Analyzing = 1,

        /// <summary>
        /// Indicates that file info has ben gathered.
        /// </summary>
        Info = 2,

        /// <summary>
        /// Indicates that links has been gathered.
        /// </summary>
        Links = 4,

        /// <summary>
        /// Indicates that files has been gathered.
        /// </summary>
        Files = 8,

        /// <summary>
        /// Indicates that sub-item has been removed.
        /// </summary>
        Removed = 16
    }
}
