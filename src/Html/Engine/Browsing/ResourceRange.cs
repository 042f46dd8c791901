/*
 * Describes a range of a resource that starts at From and ends at To, with To null when the range
 * is open-ended.
 */
namespace Html.Engine.Browsing
{
    public sealed class ResourceRange
    {
        private readonly long from;
        private readonly long? to;


        /// <summary>
        /// Shared open-ended range that starts at zero and has no end.
        /// </summary>
        public static readonly ResourceRange Default = new ResourceRange(0);


        public ResourceRange(long from)
        {
            this.from = from;
            this.to = null;
        }


        public ResourceRange(long from, long to)
        {
            this.from = from;
            this.to = to;
        }


        public long From
        {
            get { return from; }
        }


        public long? To
        {
            get { return to; }
        }
    }
}
