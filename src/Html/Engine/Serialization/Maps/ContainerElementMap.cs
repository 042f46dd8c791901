/*
 * Maps container-like HTML tags to Container domain elements: GetNames lists the tag names,
 * OnCreate builds a Container holding the tag's title attribute, and Process adds nothing after
 * creation.
 */
using Html.Engine.Domain;
using Html.Engine.Domain.Core;

namespace Html.Engine.Serialization.Maps
{
    /// <summary>
    /// Контейнер "контейнер".
    /// </summary>
    internal sealed class ContainerElementMap : ElementMap
    {
        private const string TitleKey = "title";

        #region Переопределения ElementMap

        public override string[] GetNames()
        {
            return new[] { "div", "h1", "h2", "h3", "span", "b", "font", "p", 
                "ul", "li", "pre" };
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            // Section is the starting value, and the switch below also picks Section for div and
            // h1, so every listed tag, headings, lists and inline tags included, ends up as a
            // Section container.
            ContainerType type = ContainerType.Section;
            string title = context.GetAttribute(TitleKey);

            switch (context.GetElementName())
            {
                case "div":
                    type = ContainerType.Section;
                    break;
                case "h1":
                    type = ContainerType.Section;
                    break;

            }

            return new Container(type) { Title = title };
        }

        public override void Process(Element element, IDeserializationContext context)
        {
        }

        #endregion
    }
}
