using System.Linq;
using System.Text;
using Html.Engine.Providers;
using MDownloader.Extensibility.Core.Helpers;
using Xunit;

namespace Tests.HtmlEngine
{
    public class HelperTests
    {
        [Fact]
        public void PageHelperFindsLinkTargetsAndEveryAddressOfTheText()
        {
            const string html = @"<html><head><style>body { background: url(http://example.com/bg.png) }</style></head><body>
<a href=""/files/a.rar"">A</a> <a href=""http://example.com/b.rar"">B</a> <a href=""mailto:me@example.com"">me</a>
<p>mirrors: http://example.com/b.rar; http://example.com/c.rar</p></body></html>";
            using (var server = new BrowserTests.Server(c => BrowserTests.Write(c.Response, "text/html", Encoding.ASCII.GetBytes(html))))
            {
                // Link targets come first, then addresses found in the text. The mailto link and
                // the url() in the style are left out, and b.rar is listed once although it is
                // both linked and in the text.
                var links = PageHelper.FindLinks(new Browser(), server.Url + "page.html");

                Assert.Equal(new[] { server.Url + "files/a.rar", "http://example.com/b.rar", "http://example.com/c.rar" },
                    links.Select(x => x.AbsoluteUri));
            }
        }

        [Fact]
        public void TextHelperFindsHttpAndHttpsLinksAndNoWordBeforeThem()
        {
            // The address starts at the scheme, and the word before it is not taken in. Both http
            // and https count.
            var links = TextHelper.FindLinks("hello http://example.com/a.rar see https://example.com/b.rar");

            Assert.Equal(new[] { "http://example.com/a.rar", "https://example.com/b.rar" }, links.Select(x => x.AbsoluteUri));
        }
    }
}
