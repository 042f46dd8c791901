namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// A link. Page reading replaces its relative target with an absolute one.
    /// </summary>
    public sealed class LinkElement : Element
    {
        public Link Target { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Link; }
        }
    }
}
