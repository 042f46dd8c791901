/*
 * Deserializes markup from a string or a Stream into a typed Element such as a Page.
 */
using System;
using System.IO;
using Html.Engine.Domain;

namespace Html.Engine.Serialization
{
    public interface IPageDeserializer
    {
        T Deserialize<T>(String data) where T : Element;
        T Deserialize<T>(Stream data) where T : Element;
    }
}
