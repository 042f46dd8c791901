using Html.Engine.Domain.Core;

namespace Html.Engine.Domain.Frames
{
    /// <summary>
    /// A frame of a frameset, with its name and the link of its source.
    /// </summary>
    public sealed class Frame : Element
    {
        public string Name { get; internal set; }
        public Link Source { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Frame; }
        }
    }
}
