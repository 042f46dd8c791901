/*
 * Gives the node being deserialized: its text literals, path, element name and attributes. Typed
 * attribute reads fall back to a given default.
 */
using System;

namespace Html.Engine.Serialization
{
    public interface IDeserializationContext
    {
        String[] GetLiterals();
        String[] GetPath();
        IPageBuilder GetBuilder();

        String GetElementName();
        String GetAttribute(String name);
        T GetAttributeAs<T>(String name, T @default);
    }
}
