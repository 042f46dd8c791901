/*
 * Converts HTML text into an XDocument, shaped by the optimalizators that have been added.
 */
using System;
using System.Xml.Linq;

namespace Html.Engine.Serialization
{
    public interface IHtmlToXmlConverter
    {
        void AddOptimalizator(IOptimalizator optimalizator);
        XDocument Convert(String html);
    }
}
