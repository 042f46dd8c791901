// Stand-in for the web sites the program talks to, since this machine has no network and those sites
// are gone: the hosting sites rapidshare.com, megaupload.com and uploading.com, the FilesTube API and
// its details pages, orlydb.com, pre.scenedb.org, the CodePlex release feed read by the auto-update
// service, and RSS feeds. It runs as an HTTP proxy on this machine (start: Sites.exe PORT [DATA [UPLOADS]],
// then http_proxy=http://127.0.0.1:PORT) and answers each request by its target host and path, computing
// the answer from the files in DATA (default: the data folder beside Sites.csproj). Files uploaded to the
// hosting sites are kept in UPLOADS (default: sites-uploads in the temporary folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Sites
{
    internal static class Program
    {
        public static string Data { get; private set; }

        public static string Uploads { get; private set; }

        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: Sites.exe PORT [DATA-FOLDER [UPLOAD-FOLDER]]");
                return 2;
            }
            // bin/<Configuration>/net48 sits three levels below stubs/Sites.
            Data = Path.GetFullPath(args.Length > 1
                ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "data"));
            if (!Directory.Exists(Data))
            {
                Console.Error.WriteLine("Sites: no data folder " + Data);
                return 2;
            }
            Uploads = Path.GetFullPath(args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "sites-uploads"));
            Directory.CreateDirectory(Uploads);

            var listener = new HttpListener();
            // Mono matches a prefix against the target host of a proxied request ("GET http://host/..."),
            // so only the wildcard host takes them all; it listens on every interface, and Serve turns
            // away callers from other machines.
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("Sites: proxy on 127.0.0.1:{0}, data {1}, uploads {2}", port, Data, Uploads);

            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(x => Serve(context));
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            try
            {
                if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
                {
                    Send(context, 403, "text/plain", "Only this machine may use this proxy.");
                }
                else
                {
                    Route(context, request.Url.Host.ToLowerInvariant());
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                try
                {
                    Send(context, 500, "text/plain", e.Message);
                }
                catch (Exception)
                {
                    // The answer was already under way; the client sees a cut connection.
                }
            }
            Console.WriteLine("{0} {1} -> {2}", request.HttpMethod, request.RawUrl, context.Response.StatusCode);
            try
            {
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; an exception here would end the whole process.
            }
        }

        private static void Route(HttpListenerContext context, string host)
        {
            string bare = host.StartsWith("www.") ? host.Substring(4) : host;
            string site = Hosting.Sites.FirstOrDefault(x => host == x || host.EndsWith("." + x));

            if (site != null)
            {
                Hosting.Serve(context, site);
            }
            else if (host == "api.filestube.com")
            {
                FilesTube.Search(context);
            }
            else if (bare == "filestube.com")
            {
                FilesTube.Details(context);
            }
            else if (bare == "orlydb.com")
            {
                Releases.Orly(context);
            }
            else if (host == "pre.scenedb.org")
            {
                Releases.Scene(context);
            }
            else if (host.EndsWith(".codeplex.com"))
            {
                Feeds.Update(context, host.Substring(0, host.Length - ".codeplex.com".Length));
            }
            else if (Directory.Exists(Path.Combine(Data, "feeds", host)))
            {
                Feeds.Serve(context, host);
            }
            else
            {
                Send(context, 502, "text/plain", "No site " + host + " in " + Data + ".");
            }
        }

        #region Helpers for the sites

        public static void Send(HttpListenerContext context, int status, string type, string text)
        {
            Send(context, status, type + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        public static void Send(HttpListenerContext context, int status, string type, byte[] body)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            if (context.Request.HttpMethod != "HEAD")
            {
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        public static void NotFound(HttpListenerContext context)
        {
            Send(context, 404, "text/html", "<html><body><h1>404 Not Found</h1></body></html>");
        }

        /// <summary>
        /// Rows of a catalog file: one per line, fields split on '|' and trimmed; blank lines and
        /// lines starting with '#' are skipped.
        /// </summary>
        public static List<string[]> ReadCatalog(string name)
        {
            return File.ReadAllLines(Path.Combine(Data, name))
                .Where(x => x.Trim().Length > 0 && !x.TrimStart().StartsWith("#"))
                .Select(x => x.Split('|').Select(f => f.Trim()).ToArray())
                .ToList();
        }

        /// <summary>
        /// A title matches when it holds every word of the query, case-insensitive; no words match all.
        /// </summary>
        public static bool Matches(string title, string query)
        {
            var words = (query ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            return words.All(x => title.IndexOf(x, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Page number from its text: 1 when absent, null when it is not a number from 1 up.
        /// </summary>
        public static int? ParsePage(string text)
        {
            int page;
            if (string.IsNullOrEmpty(text))
            {
                return 1;
            }
            return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out page) && page >= 1
                ? page
                : (int?)null;
        }

        public static DateTime ParseDate(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        public static string Html(string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        #endregion
    }
}
