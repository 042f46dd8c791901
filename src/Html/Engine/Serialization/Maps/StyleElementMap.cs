using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Styling;

namespace Html.Engine.Serialization.Maps
{
    /// <summary>
    /// Maps "style" to a StyleElement, so its text is told apart from the page's text.
    /// </summary>
    internal sealed class StyleElementMap : ElementMap
    {
        public override String[] GetNames()
        {
            return new String[] { "style" };
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            return new StyleElement();
        }

        public override void Process(Element element, IDeserializationContext context)
        {
        }
    }
}
