namespace MDownloader.Extensibility.Modules.LinksAdder.Engine
{
    /// <summary>
    /// Specifies current status of the link, kind of availability status.
    /// </summary>
    public enum LinkStatus
    {
        /// <summary>
        /// Status of the link is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Link is working and can be downloaded if current provider supports it.
        /// </summary>
        Working = 1,

        /// <summary>
        /// Link is removed and will not work.
        /// </summary>
        Removed = 2
    }
}
