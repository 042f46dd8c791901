namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// A container of a given kind. Its title is set only within this assembly.
    /// </summary>
    public sealed class Container : Element
    {
        public Container(ContainerType containerType)
        {
            ContainerType = containerType;
        }

        public ContainerType ContainerType { get; private set; }
        public string Title { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Container; }
        }
    }
}
