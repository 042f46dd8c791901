using Html.Engine.Domain.Core;

namespace Html.Engine.Domain.Meta
{
    /// <summary>
    /// A link element of the page head, such as a stylesheet or an icon.
    /// </summary>
    public sealed class Reference
    {
        public ReferenceRelationship Relationship { get; internal set; }
        public string Mimetype { get; internal set; }
        public Link Link { get; internal set; }
        public string Title { get; internal set; }
    }
}
