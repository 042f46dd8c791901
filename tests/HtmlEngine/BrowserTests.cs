using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Html.Engine.Browsing;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Forms;
using Html.Engine.Domain.Tables;
using Html.Engine.Providers;
using Xunit;

namespace Tests.HtmlEngine
{
    public class BrowserTests
    {
        /// <summary>
        /// Tags are left open on purpose (li, p, th, td), and entities sit in the title and
        /// attributes. The links are root-relative, absolute and page-relative, so each parsing and
        /// resolving rule gets checked.
        /// </summary>
        private const string PageHtml = @"<!DOCTYPE html>
<html><head><title>Café &amp; Co</title>
<meta name=""description"" content=""Files &amp; more"" scheme=""text"">
</head><body>
<div id=""box"" class=""links"" style=""background-image:url(http://127.0.0.1/bg.png)"">
<a href=""/files/a.rar"">A</a> <a href=""http://example.com/b.rar"">B</a> <a href=""c.rar?x=1&amp;y=2"">C</a>
See http://example.com/text.rar here
</div>
<ul id=""list""><li>one<li>two</ul>
<p id=""p1"">first<p>second
<table id=""plain""><caption>Releases</caption><tr><th>Date<th>Name<tr><td>01<td><i>x.rar</i></table>
<table id=""body""><thead><tr><th>H</th></tr></thead><tbody><tr><td>1</td><td>2</td></tr></tbody></table>
<form name=""login"" method=""GET"" action=""/login""><input name=""user"" value=""a&amp;b""><input type=""password"" name=""pass""><input type=""submit"" value=""Go""></form>
</body></html>";

        [Fact]
        public void NavigateToReadsTitleLinksTablesFormsAndMetadata()
        {
            // The page is sent as ISO-8859-1 and the header says so, so the title's "é" reads
            // right only if the browser decodes by the declared charset.
            using (var server = new Server(c => Write(c.Response, "text/html; charset=iso-8859-1", Encoding.GetEncoding("iso-8859-1").GetBytes(PageHtml))))
            {
                var page = new Browser().NavigateTo(server.Url + "dir/page.html");

                Assert.Equal("Café & Co", page.Title);
                var meta = page.GetMetadata().Single();
                Assert.Equal(new[] { "description", "Files & more", "text" }, new[] { meta.Name, meta.Content, meta.Scheme });

                // Relative targets resolve against the page URL: "/files/a.rar" goes to the root,
                // "c.rar?..." goes under dir/, and "&amp;" in the href becomes "&".
                Assert.Equal(new[] { server.Url + "files/a.rar", "http://example.com/b.rar", server.Url + "dir/c.rar?x=1&y=2" },
                    page.GetLinks().Select(x => x.Target.Location));
                Assert.All(page.GetLinks(), x => Assert.True(x.Target.IsAbsolute()));
                var box = page.GetElementById("box");
                Assert.Equal("links", box.ClassName);
                Assert.Equal("url(http://127.0.0.1/bg.png)", box.GetStyle(Element.BackgroundImage).Value);
                // A plain address in text stays a Literal and is not a link, so GetLinks above
                // returns just the three anchors.
                Assert.Contains("See http://example.com/text.rar here", box.GetChildren<Literal>().Select(x => x.Content));

                // Each unclosed li ends where the next one starts, giving two items of one word
                // each.
                Assert.Equal(new[] { "one", "two" }, page.GetElementById("list").GetChildren<Container>().Select(Text));
                // The second p closes p1, so p1 holds only "first".
                Assert.Equal("first", Text(page.GetElementById("p1")));

                var plain = (Table)page.GetElementById("plain");
                Assert.Equal("Releases", plain.Caption);
                // The caption is not a row. th and td both count as cells, and text inside an i in
                // a cell still counts.
                Assert.Equal(new[] { "Date|Name", "01|x.rar" }, plain.GetRows().Select(row => string.Join("|", plain.GetCells(row).Select(Text))));
                var body = (Table)page.GetElementById("body");
                // Rows of thead and tbody come back in document order, as one sequence.
                Assert.Equal(new[] { "H", "1|2" }, body.GetRows().Select(row => string.Join("|", body.GetCells(row).Select(Text))));
                Assert.Contains("x.rar", page.GetDescendants<Literal>().Select(x => x.Content));

                var form = page.GetForms().Single();
                Assert.Equal(new object[] { "login", SubmitMethod.Get, "/login" }, new object[] { form.Name, form.Method, form.Action.Location });
                var controls = form.GetDescendants<Control>();
                // The submit input has no name attribute, so its Name is null.
                Assert.Equal(new[] { "user", "pass", null }, controls.Select(x => x.Name));
                Assert.Equal("a&b", ((PlainTextBox)controls[0]).Text);
                Assert.IsType<PasswordBox>(controls[1]);
                Assert.Equal("Go", ((SubmitButton)controls[2]).Value);
            }
        }

        [Fact]
        public void GetResourceDataReadsWholeDataOrByteRange()
        {
            var data = Encoding.ASCII.GetBytes("0123456789");
            using (var server = new Server(c =>
            {
                var range = c.Request.Headers["Range"];
                if (range == null)
                {
                    Write(c.Response, "application/octet-stream", data);
                    return;
                }

                // "bytes=2-5" gives 2..5 inclusive, four bytes "2345". "bytes=7-" has an open end,
                // so it runs to index 9 and gives "789".
                var bounds = range.Substring("bytes=".Length).Split('-');
                var from = int.Parse(bounds[0]);
                var to = bounds[1].Length == 0 ? data.Length - 1 : int.Parse(bounds[1]);
                // 206 marks a partial answer; the body holds only the requested slice.
                c.Response.StatusCode = 206;
                Write(c.Response, "application/octet-stream", data.Skip(from).Take(to - from + 1).ToArray());
            }))
            {
                var browser = new Browser();
                Assert.Equal("0123456789", Read(browser.GetResourceData(server.Url + "file.bin", ResourceRange.Default)));
                // Both bounds of ResourceRange(2, 5) are inclusive, since the handler returns to -
                // from + 1 bytes.
                Assert.Equal("2345", Read(browser.GetResourceData(server.Url + "file.bin", new ResourceRange(2, 5))));
                Assert.Equal("789", Read(browser.GetResourceData(server.Url + "file.bin", new ResourceRange(7))));
            }
        }

        [Fact]
        public void MissingPageRaisesWebExceptionWith404()
        {
            // No body is written; the 404 must come out as a WebException with a protocol error,
            // not as a page.
            using (var server = new Server(c => { c.Response.StatusCode = 404; c.Response.Close(); }))
            {
                var exception = Assert.Throws<WebException>(() => new Browser().NavigateTo(server.Url + "gone.html"));

                Assert.Equal(WebExceptionStatus.ProtocolError, exception.Status);
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)exception.Response).StatusCode);
            }
        }

        [Fact]
        public void CookieOfOneResponseIsSentWithTheNext()
        {
            string cookie = null;
            using (var server = new Server(c =>
            {
                // This records the Cookie header of every request. The first request must carry
                // none, and the second must carry only name=value, without the path attribute.
                cookie = c.Request.Headers["Cookie"];
                c.Response.Headers.Add("Set-Cookie", "session=42; path=/");
                Write(c.Response, "text/html", Encoding.ASCII.GetBytes("<html></html>"));
            }))
            {
                var browser = new Browser();
                browser.NavigateTo(server.Url + "login");
                Assert.Null(cookie);

                browser.NavigateTo(server.Url + "list");
                Assert.Equal("session=42", cookie);
            }
        }

        [Fact]
        public void ConfiguredProxyReceivesTheRequest()
        {
            // Mono sends loopback addresses past any proxy, so the page is on a reserved name
            // that only the proxy answers; a plain socket stands for the proxy.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            try
            {
                string requestLine = null;
                Task.Run(() =>
                {
                    using (var client = proxy.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        requestLine = reader.ReadLine();
                        // Reads header lines up to the blank line that ends them. Only the request
                        // line is kept, and through a proxy it carries the absolute URI.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        var body = "<html><head><title>via</title></head></html>";
                        // Content-Length and Connection: close let the client end the read without
                        // waiting for more data.
                        var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                        stream.Write(answer, 0, answer.Length);
                    }
                });

                var browser = new Browser();
                // The timeout bounds the wait if the proxy task never answers.
                browser.Configuration.TimeOut = TimeSpan.FromSeconds(10);
                browser.Configuration.SetProxy("127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port);

                Assert.Equal("via", browser.NavigateTo("http://site.invalid/page").Title);
                Assert.Equal("GET http://site.invalid/page HTTP/1.1", requestLine);
            }
            finally
            {
                proxy.Stop();
            }
        }

        private static string Text(Element element)
        {
            // Joins every text node below the element with single spaces.
            return string.Join(" ", element.GetDescendants<Literal>().Select(x => x.Content));
        }

        private static string Read(IResource resource)
        {
            using (resource)
                return new StreamReader(resource.OpenStream()).ReadToEnd();
        }

        internal static void Write(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// An HttpListener on a free port of 127.0.0.1 that answers every request with the handler.
        /// </summary>
        internal sealed class Server : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public Server(Action<HttpListenerContext> handler)
            {
                // Binding port 0 lets the system choose a free port. The probe is stopped so that
                // HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();

                listener.Prefixes.Add(Url);
                listener.Start();
                Accept(handler);
            }

            private void Accept(Action<HttpListenerContext> handler)
            {
                // Only one context is awaited at a time; each callback arms the next.
                listener.BeginGetContext(result =>
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.EndGetContext(result);
                    }
                    catch (Exception)
                    {
                        // The listener was closed.
                        return;
                    }

                    // The next accept is armed before the handler runs, so a request can be taken
                    // in while an earlier handler is still busy.
                    Accept(handler);
                    handler(context);
                }, null);
            }

            public string Url { get; private set; }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
