namespace Html.Engine.Domain.Meta
{
    /// <summary>
    /// A meta element of the page head.
    /// </summary>
    public sealed class Metadata
    {
        public MetadataType Type { get; internal set; }
        public string Name { get; internal set; }
        public string Content { get; internal set; }
        public string Scheme { get; internal set; }
    }
}
