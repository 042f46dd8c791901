namespace Html.Engine.Domain.Styling
{
    /// <summary>
    /// A style element; its text is the style sheet, not page content.
    /// </summary>
    public sealed class StyleElement : Element
    {
        public override ElementType Type
        {
            get { return ElementType.Style; }
        }
    }
}
