using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Html.Engine.Serialization;
using Html.Engine.Serialization.Optimalizators;
using Xunit;

namespace Tests.Commons
{
    public class HtmlToXmlConverterTests
    {
        /// <summary>
        /// Renders the tree as name(children): element uses its name attribute, literal its text,
        /// the root "result"; attribute elements are skipped. An element p holding literal "one"
        /// gives "p(one)".
        /// </summary>
        private static string Shape(XElement element)
        {
            var name = element.Name == "element" ? (string)element.Attribute("name") : element.Name == "literal" ? element.Value : "result";
            var children = element.Elements().Where(e => e.Name != "attribute").Select(Shape).ToArray();
            return children.Length == 0 ? name : name + "(" + string.Join(" ", children) + ")";
        }

        private static XElement Reparsed(XDocument document)
        {
            // Written out and read back by a strict reader: the result is well-formed XML.
            using (var reader = XmlReader.Create(new StringReader(document.ToString())))
            {
                return XDocument.Load(reader).Root;
            }
        }

        [Fact]
        public void PageWithUnclosedTagsBecomesWellFormedXml()
        {
            // The script holds "]]>" and bare "<" and "&", which XML text allows only escaped; the
            // strict reparse checks they come back unchanged.
            var html = "<!DOCTYPE html>\n<HTML><head><title>T</title><script>if (a[i]]>b && c < d) go();</script></head>"
                + "<body class=main><p>one<br><p>two <b>bold</span></b><img src='a.png'></body></html>";
            var root = Reparsed(new HtmlToXmlConverter().Convert(html));

            // Names are lower-cased, DOCTYPE dropped, the stray </span> ignored; unclosed p, br
            // and img become empty elements with what followed them as siblings.
            Assert.Equal("result(html(head(title(T) script(if (a[i]]>b && c < d) go();)) body(p one br p two b(bold) img)))", Shape(root));
            Assert.Equal(new[] { "main", "a.png" }, root.Descendants("attribute").Select(a => (string)a.Attribute("value")));
            // An empty angle-bracket pair is text.
            Assert.Equal("result(p(a <> b))", Shape(Reparsed(new HtmlToXmlConverter().Convert("<p>a <> b</p>"))));
        }

        [Fact]
        public void TableOptimalizatorsCloseCellsAndRowsLeftOpen()
        {
            var converter = new HtmlToXmlConverter();
            converter.AddOptimalizator(new TableOptimalizator());
            converter.AddOptimalizator(new TableRowOptimalizator());
            converter.AddOptimalizator(new TableDataOptimalizator());
            var root = Reparsed(converter.Convert("<table><tr><td>a<br>x<td>b<tr><td>c</table><p>end</p>"));

            // A second td closes the first, a new tr closes the row, and </table> closes both; br
            // stays inside its cell.
            Assert.Equal("result(table(tr(td(a br x) td(b)) tr(td(c))) p(end))", Shape(root));
        }
    }
}
