namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// Text of the page, with its entities decoded.
    /// </summary>
    public sealed class Literal : Element
    {
        public string Content { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Literal; }
        }
    }
}
