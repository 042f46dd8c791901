// Stand-in for the FilesTube search API (api.filestube.com) and its details pages (www.filestube.com),
// as the FilesTube searcher module reads them; answers come from data/filestube/.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Sites
{
    internal static class FilesTube
    {
        private const int PageSize = 5;

        private static readonly Regex DetailsPath = new Regex("^/(?<id>[a-z0-9]+)/(?<page>details|go)\\.html$");

        /// <summary>
        /// GET http://api.filestube.com/?key=K&amp;phrase=P&amp;page=N[&amp;sort=dd][&amp;extension=E]: the
        /// catalog's hits whose name holds every word of the phrase (and ends with .E), newest first
        /// with sort=dd, one page of them; an error message for a missing or unknown key.
        /// </summary>
        public static void Search(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            if (context.Request.Url.AbsolutePath != "/")
            {
                Program.NotFound(context);
                return;
            }

            string key = query["key"];
            if (string.IsNullOrEmpty(key))
            {
                Message(context, "No API key given.");
                return;
            }
            // keys.txt: one accepted key a line.
            if (!Program.ReadCatalog("filestube/keys.txt").Any(x => x[0] == key))
            {
                Message(context, "Invalid API key: " + key);
                return;
            }
            int? page = Program.ParsePage(query["page"]);
            if (page == null)
            {
                Message(context, "Invalid page number: " + query["page"]);
                return;
            }

            // catalog.txt: id | added | size | name | source page | links (space-separated)
            string extension = query["extension"];
            var hits = Program.ReadCatalog("filestube/catalog.txt")
                .Where(x => Program.Matches(x[3], query["phrase"]))
                .Where(x => string.IsNullOrEmpty(extension) || x[3].EndsWith("." + extension, StringComparison.OrdinalIgnoreCase))
                .ToList();
            if (query["sort"] == "dd")
            {
                hits = hits.OrderByDescending(x => Program.ParseDate(x[1])).ToList();
            }

            var results = new XElement("results",
                new XElement("hitsTotal", hits.Count),
                new XElement("pageNumber", page));
            int ordinal = (page.Value - 1) * PageSize;
            foreach (var hit in hits.Skip(ordinal).Take(PageSize))
            {
                results.Add(new XElement("hits",
                    new XAttribute("id", ++ordinal),
                    new XElement("name", hit[3]),
                    new XElement("address", "http://www.filestube.com/" + hit[0] + "/go.html"),
                    new XElement("details", "http://www.filestube.com/" + hit[0] + "/details.html"),
                    new XElement("size", hit[2]),
                    new XElement("added", Program.ParseDate(hit[1]).ToString("s"))));
            }
            Program.Send(context, 200, "text/xml", new XDocument(new XElement("answer", results)).ToString());
        }

        /// <summary>
        /// GET http://www.filestube.com/ID/details.html: the hit's page with its source link and its
        /// copy_paste_links box; ID/go.html leads there; 404 for an unknown ID.
        /// </summary>
        public static void Details(HttpListenerContext context)
        {
            var match = DetailsPath.Match(context.Request.Url.AbsolutePath);
            var hit = match.Success
                ? Program.ReadCatalog("filestube/catalog.txt").FirstOrDefault(x => x[0] == match.Groups["id"].Value)
                : null;
            if (hit == null)
            {
                Program.NotFound(context);
                return;
            }
            if (match.Groups["page"].Value == "go")
            {
                context.Response.RedirectLocation = "http://www.filestube.com/" + hit[0] + "/details.html";
                Program.Send(context, 302, "text/plain", string.Empty);
                return;
            }

            var html = new StringBuilder();
            html.Append("<html><head><title>").Append(Program.Html(hit[3])).Append(" - FilesTube</title></head><body>");
            html.Append("<h1>").Append(Program.Html(hit[3])).Append("</h1>");
            if (hit[4].Length > 0)
            {
                html.Append("<div class=\"file_details_title\">Source: <a href=\"").Append(Program.Html(hit[4])).Append("\">")
                    .Append(Program.Html(hit[4])).Append("</a></div>");
            }
            html.Append("<p>Size: ").Append(Program.Html(hit[2])).Append(", added ").Append(hit[1]).Append("</p>");
            html.Append("<pre id=\"copy_paste_links\">")
                .Append(Program.Html(string.Join("\n", hit[5].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))))
                .Append("</pre></body></html>");
            Program.Send(context, 200, "text/html", html.ToString());
        }

        private static void Message(HttpListenerContext context, string text)
        {
            Program.Send(context, 200, "text/xml", new XDocument(new XElement("answer", new XElement("message", text))).ToString());
        }
    }
}
