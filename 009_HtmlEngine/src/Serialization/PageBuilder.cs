using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Styling;
using System.Linq;

namespace Html.Engine.Serialization
{
    internal sealed class PageBuilder : IPageBuilder
    {
        public void AddChild(Element parent, Element child)
        {
            throw new NotImplementedException();
        }

        public Page Build()
        {
            throw new NotImplementedException();
        }

        public Style[] ParseInlineStyle(String data)
        {
            // Null or empty input gives an empty array, never null.
            if (String.IsNullOrEmpty(data))
                return new Style[0];

            return data
                .Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(style => new { style = style, parts = style.Split(new Char[] { ':' }, StringSplitOptions.RemoveEmptyEntries) })
                .Where(e => e.parts.Length == 2)
                .Select((e) => new Style(e.parts.ElementAt(0).Trim(), e.parts.ElementAt(1).Trim()))
                .ToArray();
        }
    }
}
