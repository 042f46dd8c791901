using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Html.Engine.Serialization
{
    /// <summary>
    /// Reads one "element" node of the converter's XML; attribute values and literals come back
    /// with their HTML entities decoded.
    /// </summary>
    internal sealed class DeserializationContext : IDeserializationContext
    {
        private readonly XElement element;
        private readonly String[] path;
        private readonly IPageBuilder builder;

        public DeserializationContext(XElement element, String[] path, IPageBuilder builder)
        {
            this.element = element;
            this.path = path;
            this.builder = builder;
        }

        /// <summary>
        /// The text of the direct literal children; comments are left out.
        /// </summary>
        public String[] GetLiterals()
        {
            return element.Elements("literal")
                .Select(literal => literal.Value)
                .Where(value => !value.StartsWith("<!--"))
                .Select(value => WebUtility.HtmlDecode(value))
                .ToArray();
        }

        public String[] GetPath()
        {
            return path;
        }

        public IPageBuilder GetBuilder()
        {
            return builder;
        }

        public String GetElementName()
        {
            return (String)element.Attribute("name");
        }

        /// <summary>
        /// Null when the element has no such attribute.
        /// </summary>
        public String GetAttribute(String name)
        {
            var attribute = element.Elements("attribute").FirstOrDefault(e => (String)e.Attribute("name") == name);
            if (attribute == null)
                return null;

            return WebUtility.HtmlDecode((String)attribute.Attribute("value"));
        }

        public T GetAttributeAs<T>(String name, T @default)
        {
            var value = GetAttribute(name);
            if (value == null)
                return @default;

            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
