/*
 * Creates Elements by tag name, picks the element that nested content attaches to, and processes
 * nested nodes into an element.
 */
using System;
using Html.Engine.Domain;

namespace Html.Engine.Serialization
{
    public interface IElementFactory
    {
        Boolean CanCreate(String name);
        Element Create(String name, IDeserializationContext context);

        Element GetCurrentElement(Element element, IDeserializationContext context);
        void Process(Element element, IDeserializationContext context);
    }
}
