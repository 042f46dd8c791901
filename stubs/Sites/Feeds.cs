// Stand-in for the RSS feeds the RSS Monitor module reads (data/feeds/HOST/PATH, served at
// http://HOST/PATH) and for the CodePlex release feed the auto-update service reads
// (data/updates/PROJECT.xml, served at http://PROJECT.codeplex.com/Project/ProjectRss.aspx).
using System;
using System.IO;
using System.Net;

namespace Sites
{
    internal static class Feeds
    {
        /// <summary>
        /// GET http://HOST/PATH: the file data/feeds/HOST/PATH (PATH "/" gives index.xml); 404 when
        /// there is none.
        /// </summary>
        public static void Serve(HttpListenerContext context, string host)
        {
            string root = Path.GetFullPath(Path.Combine(Program.Data, "feeds", host));
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(root, path.Length == 0 ? "index.xml" : path));
            if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                Program.NotFound(context);
                return;
            }
            string type = file.EndsWith(".html") || file.EndsWith(".htm") ? "text/html" : "application/rss+xml";
            Program.Send(context, 200, type, File.ReadAllBytes(file));
        }

        /// <summary>
        /// GET http://PROJECT.codeplex.com/Project/ProjectRss.aspx?ProjectRSSFeed=codeplex://release/PROJECT:
        /// the project's release feed, data/updates/PROJECT.xml; 404 for another feed or project.
        /// </summary>
        public static void Update(HttpListenerContext context, string project)
        {
            string file = Path.Combine(Program.Data, "updates", project + ".xml");
            bool release = string.Equals(context.Request.QueryString["ProjectRSSFeed"], "codeplex://release/" + project,
                StringComparison.OrdinalIgnoreCase);
            if (!string.Equals(context.Request.Url.AbsolutePath, "/Project/ProjectRss.aspx", StringComparison.OrdinalIgnoreCase)
                || !release || project.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(file))
            {
                Program.NotFound(context);
                return;
            }
            Program.Send(context, 200, "application/rss+xml", File.ReadAllBytes(file));
        }
    }
}
