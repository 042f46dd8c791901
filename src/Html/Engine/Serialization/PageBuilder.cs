/*
 * Builds a Page by taking the element added with no parent as the root and attaching every other
 * element to its given parent. Build returns that root, or null if none was added. Inline style
 * text is split into trimmed name/value Style pairs.
 */
using System;
using Html.Engine.Domain;
using Html.Engine.Domain.Styling;
using System.Linq;

namespace Html.Engine.Serialization
{
    internal sealed class PageBuilder : IPageBuilder
    {
        /// <summary>
        /// The root set by a null-parent AddChild; it stays null until then.
        /// </summary>
        private Page page;

        /// <summary>
        /// A null parent makes the child, a page, the root that Build returns.
        /// </summary>
        public void AddChild(Element parent, Element child)
        {
            // The cast throws InvalidCastException when a parentless element is not a Page, and a
            // second null-parent call replaces the earlier root.
            if (parent == null)
                page = (Page)child;
            else
                parent.AddChild(child);
        }

        public Page Build()
        {
            return page;
        }

        public Style[] ParseInlineStyle(String data)
        {
            // Null or empty text gives an empty array rather than null.
            if (String.IsNullOrEmpty(data))
                return new Style[0];

            // Entries split on semicolons; each splits on its first colon only, and both sides are
            // trimmed. For example, "color: red; ;a:b:c;bad;width:" gives Style(color, red) and
            // Style(a, b:c). The bad entry has no colon and is dropped. "width:" is dropped too,
            // because removing the empty value leaves one part.
            return data
                .Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(style => new { style = style, parts = style.Split(new Char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries) })
                .Where(e => e.parts.Length == 2)
                .Select((e) => new Style(e.parts.ElementAt(0).Trim(), e.parts.ElementAt(1).Trim()))
                .ToArray();
        }
    }
}
