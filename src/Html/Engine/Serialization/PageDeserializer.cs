using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Serialization.Maps;
using Html.Engine.Serialization.Optimalizators;

namespace Html.Engine.Serialization
{
    /// <summary>
    /// Turns HTML into a Page: the converter's XML is walked, each tag a map names becomes an
    /// element, and the tags below it that no map names are handed to its map by their path.
    /// </summary>
    internal sealed class PageDeserializer : IPageDeserializer
    {
        /// <summary>
        /// Tags without content or end tag; each gets its own leaf optimalizator.
        /// </summary>
        private static readonly String[] VoidElements = { "br", "img", "input", "meta", "link", "hr", "area", "base", "col", "param" };

        private readonly IElementFactory[] maps =
        {
            new HtmlElementMap(), new ContainerElementMap(), new ControlElementMap(), new FormElementMap(),
            new FrameElementMap(), new FrameSetElementMap(), new ImageElementMap(), new LinkElementMap(),
            new ScriptElementMap(), new StyleElementMap(), new TableElementMap()
        };

        public T Deserialize<T>(String data) where T : Element
        {
            // A new converter per call, so the optimalizators are added each time.
            var converter = new HtmlToXmlConverter();
            foreach (var name in VoidElements)
                converter.AddOptimalizator(new LeafNodeOptimalizator(name));
            converter.AddOptimalizator(new FormOptimalizator());
            converter.AddOptimalizator(new TableOptimalizator());
            converter.AddOptimalizator(new TableRowOptimalizator());
            converter.AddOptimalizator(new TableDataOptimalizator());
            converter.AddOptimalizator(new ListItemOptimalizator());
            converter.AddOptimalizator(new ParagraphOptimalizator());

            var result = converter.Convert(data).Root;
            var builder = new PageBuilder();

            // Without an html element the whole document is read as its content.
            var html = result.Elements("element").FirstOrDefault(e => (String)e.Attribute("name") == "html") ?? result;
            // First throws unless some map can create "html".
            var map = maps.First(m => m.CanCreate("html"));
            // The root is added with no parent before Build, so it exists when the walk adds
            // children under it.
            builder.AddChild(null, map.Create("html", new DeserializationContext(html, new[] { "html" }, builder)));

            var page = builder.Build();
            Walk(html, page, map, new String[0], builder);

            // The first element of type T in the page, or null when there is none.
            return page.GetDescendants<T>().FirstOrDefault();
        }

        public T Deserialize<T>(Stream data) where T : Element
        {
            using (var reader = new StreamReader(data))
                return Deserialize<T>(reader.ReadToEnd());
        }

        /// <summary>
        /// Script content is read by its map on creation and never walked.
        /// </summary>
        private void Walk(XElement node, Element owner, IElementFactory ownerMap, String[] path, IPageBuilder builder)
        {
            foreach (var child in node.Elements())
            {
                if (child.Name == "literal")
                {
                    // Comments are dropped.
                    if (child.Value.StartsWith("<!--"))
                        continue;

                    // Entities are decoded, so "&amp;" becomes "&".
                    var literal = new Literal { Content = WebUtility.HtmlDecode(child.Value) };
                    // The parent is what the owner's map gives for this node and path, which need
                    // not be the owner itself.
                    builder.AddChild(ownerMap.GetCurrentElement(owner, new DeserializationContext(node, path, builder)), literal);
                }
                else if (child.Name == "element")
                {
                    var name = (String)child.Attribute("name");
                    // The first map that can create the tag wins, so the order of maps matters
                    // when two accept one tag.
                    var map = maps.FirstOrDefault(m => m.CanCreate(name));
                    if (map != null)
                    {
                        var element = map.Create(name, new DeserializationContext(child, new[] { name }, builder));
                        builder.AddChild(ownerMap.GetCurrentElement(owner, new DeserializationContext(node, path, builder)), element);

                        if (name != "script")
                            Walk(child, element, map, new String[0], builder);
                    }
                    else
                    {
                        // An unmapped tag adds its name to the path and stays with the current
                        // owner. Under a table, "tr" then "td" gives the path tr, td for their
                        // content.
                        var childPath = path.Concat(new[] { name }).ToArray();
                        ownerMap.Process(owner, new DeserializationContext(child, childPath, builder));
                        Walk(child, owner, ownerMap, childPath, builder);
                    }
                }
            }
        }
    }
}
