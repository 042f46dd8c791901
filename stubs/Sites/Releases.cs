// Stand-in for the release databases orlydb.com and pre.scenedb.org, as the Release Database
// module's providers read their search pages; both search data/releases/catalog.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Sites
{
    internal static class Releases
    {
        private const int PageSize = 5;

        private static readonly Regex OrlyPath = new Regex("^/(?<page>[0-9]*)$");

        /// <summary>
        /// GET http://orlydb.com/N?q=word+word+-GROUP: page N (none: 1) of the matching releases as
        /// rows of the #releases element, which is there even when a page is empty.
        /// </summary>
        public static void Orly(HttpListenerContext context)
        {
            var match = OrlyPath.Match(context.Request.Url.AbsolutePath);
            int? page = match.Success ? Program.ParsePage(match.Groups["page"].Value) : null;
            if (page == null)
            {
                Program.NotFound(context);
                return;
            }

            var html = new StringBuilder("<html><head><title>ORLYDB</title></head><body><div id=\"releases\">");
            foreach (var release in Find(context.Request.QueryString["q"], page.Value))
            {
                html.Append("<div><span class=\"timestamp\">")
                    .Append(release.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))
                    .Append("</span><span class=\"section\"><a href=\"/s/").Append(Program.Html(release.Category.ToLowerInvariant())).Append("\">")
                    .Append(Program.Html(release.Category))
                    .Append("</a></span><span class=\"release\">").Append(Program.Html(release.Title)).Append("</span></div>");
            }
            html.Append("</div></body></html>");
            Program.Send(context, 200, "text/html", html.ToString());
        }

        /// <summary>
        /// GET http://pre.scenedb.org/index.php?preq=word+word+-GROUP&amp;page=N: page N (none: 1) of the
        /// matching releases as rows of the page's one table (date, category, -, -, title with the group
        /// as a link), which is there even when a page is empty.
        /// </summary>
        public static void Scene(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string path = context.Request.Url.AbsolutePath;
            int? page = Program.ParsePage(query["page"]);
            if ((path != "/" && path != "/index.php") || page == null)
            {
                Program.NotFound(context);
                return;
            }

            var html = new StringBuilder("<html><head><title>SceneDB</title></head><body><table>");
            foreach (var release in Find(query["preq"], page.Value))
            {
                // The group after the last '-' is a link; the module joins the text and the link text.
                int dash = release.Title.LastIndexOf('-') + 1;
                string group = release.Title.Substring(dash);
                html.Append("<tr><td>").Append(release.Date.ToString("dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture))
                    .Append("</td><td><a href=\"/browse/").Append(Program.Html(release.Category.ToLowerInvariant())).Append("\">")
                    .Append(Program.Html(release.Category)).Append("</a></td><td>-</td><td>-</td><td>")
                    .Append(Program.Html(release.Title.Substring(0, dash)))
                    .Append("<a href=\"/group/").Append(Program.Html(group)).Append("\">").Append(Program.Html(group)).Append("</a></td></tr>");
            }
            html.Append("</table></body></html>");
            Program.Send(context, 200, "text/html", html.ToString());
        }

        /// <summary>
        /// catalog.txt: date | category | title. The releases holding every query word ("-GROUP" as
        /// well), newest first, one page of them.
        /// </summary>
        private static IEnumerable<Release> Find(string query, int page)
        {
            return Program.ReadCatalog("releases/catalog.txt")
                .Select(x => new Release { Date = Program.ParseDate(x[0]), Category = x[1], Title = x[2] })
                .Where(x => Program.Matches(x.Title, query))
                .OrderByDescending(x => x.Date)
                .Skip((page - 1) * PageSize)
                .Take(PageSize);
        }

        private sealed class Release
        {
            public DateTime Date;
            public string Category;
            public string Title;
        }
    }
}
