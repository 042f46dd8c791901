using Html.Engine.Domain.Core;

namespace Html.Engine.Domain.Forms
{
    /// <summary>
    /// A form; its controls are among its descendants.
    /// </summary>
    public sealed class Form : Element
    {
        public string Name { get; internal set; }
        public SubmitMethod Method { get; internal set; }
        public Link Action { get; internal set; }

        public override ElementType Type
        {
            get { return ElementType.Form; }
        }
    }
}
