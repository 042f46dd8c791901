/*
 * Assembles a Page from parent-child element pairs and parses inline style strings into Style
 * arrays.
 */
using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Styling;

namespace Html.Engine.Serialization
{
    public interface IPageBuilder
    {
        Style[] ParseInlineStyle(String data);

        void AddChild(Element parent, Element child);
        Page Build();
    }
}
