using System;
using System.Collections.Generic;
using System.Linq;
using Html.Engine.Domain;

namespace Html.Engine.Serialization.Maps
{
    /// <summary>
    /// Creates the elements of the tags it names, and reads the tags below them that no map
    /// creates through Process, by their path relative to the created element.
    /// </summary>
    internal abstract class ElementMap : IElementFactory
    {
        private const String IdKey = "id";
        private const String ClassKey = "class";
        private const String StyleKey = "style";

        public abstract String[] GetNames();

        protected abstract Element OnCreate(IDeserializationContext context);

        public abstract void Process(Element element, IDeserializationContext context);

        /// <summary>
        /// The element that receives content found at the context's path; by default the element
        /// itself.
        /// </summary>
        public virtual Element GetCurrentElement(Element element, IDeserializationContext context)
        {
            return element;
        }

        public Boolean CanCreate(String name)
        {
            return GetNames().Contains(name);
        }

        public Element Create(String name, IDeserializationContext context)
        {
            var element = OnCreate(context);
            ProcessCoreAttributes(element, context);
            return element;
        }

        protected static String JoinPath(String[] path)
        {
            return String.Join(".", path);
        }

        /// <summary>
        /// ORs the values of the space-separated tokens found in the map; unknown tokens are
        /// skipped, and a missing value is looked up as "".
        /// </summary>
        protected static T ParseFlags<T>(IDictionary<String, T> map, String value)
        {
            var tokens = (value ?? "").ToLowerInvariant().Split(new[] { ' ', '\t', '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if(tokens.Length == 0)
                tokens = new[] { "" };

            long result = 0;
            T flag;
            foreach(var token in tokens)
                if(map.TryGetValue(token, out flag))
                    result |= Convert.ToInt64(flag);

            return (T)Enum.ToObject(typeof(T), result);
        }

        protected void ProcessCoreAttributes(Element element, IDeserializationContext context)
        {
            element.Id = context.GetAttribute(IdKey);
            element.ClassName = context.GetAttribute(ClassKey);

            foreach(var style in context.GetBuilder().ParseInlineStyle(context.GetAttribute(StyleKey)))
                element.SetStyle(style);
        }
    }
}
