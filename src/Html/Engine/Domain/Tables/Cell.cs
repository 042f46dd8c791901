namespace Html.Engine.Domain.Tables
{
    /// <summary>
    /// A th or td; its content is its children.
    /// </summary>
    public sealed class Cell : Element
    {
        public override ElementType Type
        {
            get { return ElementType.Cell; }
        }
    }
}
