namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// An image element; its source is set only within this assembly.
    /// </summary>
    public sealed class Image : Element
    {
        public Link Source { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Image; }
        }
    }
}
