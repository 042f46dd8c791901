// Stand-in for the hosting sites rapidshare.com, megaupload.com and uploading.com (and their
// subdomains, such as www.), in the protocol their providers speak; the sites differ only in their
// link shapes. Files come from data/hosting/SITE/ID/NAME and from the uploads folder in the same
// layout, folders (mirror lists of one file) from data/hosting/SITE/folders/ID.txt, accounts from
// data/hosting/accounts.txt. megaupload.com asks a captcha before it serves a file's data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Sites
{
    internal static class Hosting
    {
        public static readonly string[] Sites = { "rapidshare.com", "megaupload.com", "uploading.com" };

        private const string FoldersName = "folders";

        private static readonly Dictionary<string, Shape> Shapes = new Dictionary<string, Shape>
        {
            { "rapidshare.com", new Shape(@"^/files/(?<id>\d+)/(?<name>[^/?]+)$", @"^/users/(?<id>\w+)/?$",
                "http://rapidshare.com/files/{0}/{1}", "0123456789", 9) },
            { "megaupload.com", new Shape(@"^/\?d=(?<id>\w+)$", @"^/\?f=(?<id>\w+)$",
                "http://www.megaupload.com/?d={0}", "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 8) },
            { "uploading.com", new Shape(@"^/files/(?<id>\w+)/(?<name>[^/?]+)/?$", @"^/folders/(?<id>\w+)/?$",
                "http://uploading.com/files/{0}/{1}/", "0123456789abcdef", 8) },
        };

        private static readonly Regex DeletePath = new Regex(@"^/delete/(?<id>\w+)/(?<key>\w+)$", RegexOptions.IgnoreCase);

        private static readonly object UploadLock = new object();

        /// <summary>
        /// HEAD/GET on a share link: the file with its name and size, from an offset with
        /// "Range: bytes=start-[end]". A folder link lists the mirrors of one file: HEAD gives the
        /// name and size of the first that is still there, GET its links.
        /// megaupload.com asks a captcha before a GET of a file's data (see Captchas): a request
        /// without its right answer is refused with 403.
        /// POST /upload?name=..&amp;description=..: stores the body for a known account.
        /// GET /delete/ID/KEY: removes an upload. Anything else: 404.
        /// </summary>
        public static void Serve(HttpListenerContext context, string site)
        {
            var shape = Shapes[site];
            var request = context.Request;
            string path = PathAndQuery(request);
            string method = request.HttpMethod;
            Match match;

            if (path.Split('?')[0].Equals("/upload", StringComparison.OrdinalIgnoreCase))
            {
                if (method != "POST")
                {
                    Program.Send(context, 405, "text/plain", "Upload takes POST.");
                    return;
                }
                Upload(context, site, shape);
                return;
            }
            if (method != "GET" && method != "HEAD")
            {
                Program.Send(context, 405, "text/plain", method + " is not served here.");
                return;
            }
            if (site == "megaupload.com" && path.Equals("/captcha", StringComparison.OrdinalIgnoreCase) && method == "GET")
            {
                Captchas.Serve(context);
            }
            else if ((match = DeletePath.Match(path)).Success)
            {
                Delete(context, site, match.Groups["id"].Value, match.Groups["key"].Value);
            }
            else if ((match = shape.Share.Match(path)).Success)
            {
                var file = FindFile(site, match.Groups["id"].Value, match.Groups["name"].Success ? match.Groups["name"].Value : null);
                if (file == null)
                    Program.NotFound(context);
                else if (site == "megaupload.com" && method == "GET" && !Captchas.IsAnswered(request))
                    Program.Send(context, 403, "text/plain", "Answer the captcha of /captcha first.");
                else
                    SendFile(context, file);
            }
            else if ((match = shape.Folder.Match(path)).Success)
            {
                var links = FindFolder(site, match.Groups["id"].Value);
                if (links == null)
                {
                    Program.NotFound(context);
                }
                else if (method == "HEAD")
                {
                    // A folder lists the mirrors of one file, which the engine makes sources of one
                    // item: HEAD names the first of them still there, with its size.
                    var file = links.Select(Resolve).FirstOrDefault(x => x != null);
                    if (file == null)
                    {
                        Program.NotFound(context);
                        return;
                    }
                    Attachment(context.Response, file.Name);
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    context.Response.ContentLength64 = file.Length;
                }
                else
                {
                    Program.Send(context, 200, "text/plain", string.Join("\n", links) + "\n");
                }
            }
            else
            {
                Program.NotFound(context);
            }
        }

        /// <summary>
        /// The file a share link of one of the sites names, or null.
        /// </summary>
        private static FileInfo Resolve(string link)
        {
            Uri uri;
            if (!Uri.TryCreate(link, UriKind.Absolute, out uri))
                return null;
            string host = uri.Host.ToLowerInvariant();
            string site = Sites.FirstOrDefault(x => host == x || host.EndsWith("." + x));
            var match = site != null ? Shapes[site].Share.Match(uri.PathAndQuery) : Match.Empty;
            return match.Success ? FindFile(site, match.Groups["id"].Value, match.Groups["name"].Success ? match.Groups["name"].Value : null) : null;
        }

        /// <summary>
        /// The file of SITE/ID in the data or the uploads, whose name is NAME (escaped, as in the
        /// link; any case) when the link carries one; null when there is none.
        /// </summary>
        private static FileInfo FindFile(string site, string id, string name)
        {
            if (id.Equals(FoldersName, StringComparison.OrdinalIgnoreCase))
                return null;
            var folder = new[] { Path.Combine(Program.Data, "hosting", site), Path.Combine(Program.Uploads, site) }
                .Where(Directory.Exists)
                .SelectMany(x => new DirectoryInfo(x).GetDirectories())
                .FirstOrDefault(x => x.Name.Equals(id, StringComparison.OrdinalIgnoreCase));
            var file = folder != null ? folder.GetFiles().FirstOrDefault() : null;
            if (file == null || (name != null && !file.Name.Equals(Uri.UnescapeDataString(name), StringComparison.OrdinalIgnoreCase)))
                return null;
            return file;
        }

        /// <summary>
        /// The links of data/hosting/SITE/folders/ID.txt (any case), one a line, or null.
        /// </summary>
        private static string[] FindFolder(string site, string id)
        {
            string folders = Path.Combine(Program.Data, "hosting", site, FoldersName);
            var file = Directory.Exists(folders)
                ? new DirectoryInfo(folders).GetFiles("*.txt").FirstOrDefault(x => x.Name.Equals(id + ".txt", StringComparison.OrdinalIgnoreCase))
                : null;
            return file == null ? null : Program.ReadCatalog(Path.Combine("hosting", site, FoldersName, file.Name)).Select(x => x[0]).ToArray();
        }

        private static void SendFile(HttpListenerContext context, FileInfo file)
        {
            var response = context.Response;
            long total = file.Length;
            long start = 0;
            long end = total - 1;
            var range = Regex.Match(context.Request.Headers["Range"] ?? string.Empty, @"^\s*bytes=(?<start>\d+)-(?<end>\d*)\s*$");
            if (range.Success)
            {
                start = long.Parse(range.Groups["start"].Value);
                if (range.Groups["end"].Value.Length > 0)
                    end = Math.Min(end, long.Parse(range.Groups["end"].Value));
                if (start >= total || end < start)
                {
                    response.AddHeader("Content-Range", "bytes */" + total);
                    Program.Send(context, 416, "text/plain", "Range not satisfiable: the file has " + total + " bytes.");
                    return;
                }
                response.StatusCode = 206;
                response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + total);
            }
            response.AddHeader("Accept-Ranges", "bytes");
            Attachment(response, file.Name);
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = end - start + 1;
            if (context.Request.HttpMethod == "HEAD")
                return;
            using (var input = file.OpenRead())
            {
                input.Position = start;
                var buffer = new byte[65536];
                long left = end - start + 1;
                int read;
                while (left > 0 && (read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                {
                    response.OutputStream.Write(buffer, 0, read);
                    left -= read;
                }
            }
        }

        private static void Upload(HttpListenerContext context, string site, Shape shape)
        {
            var request = context.Request;
            string login = Login(request, site);
            if (login == null)
            {
                Drain(request);
                Program.Send(context, request.Headers["Authorization"] == null ? 401 : 403, "text/plain", "Log in with an account of " + site + ".");
                return;
            }
            string name = Query(request, "name");
            if (string.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                Drain(request);
                Program.Send(context, 400, "text/plain", "Give the file's name as name=.");
                return;
            }

            string id, folder;
            lock (UploadLock)
            {
                do
                {
                    id = shape.NewId();
                }
                while (FindFile(site, id, null) != null || Directory.Exists(Path.Combine(Program.Uploads, site, id)));
                folder = Path.Combine(Program.Uploads, site, id);
                Directory.CreateDirectory(folder);
            }
            string file = Path.Combine(folder, name);
            long length;
            try
            {
                using (var output = File.Create(file))
                    request.InputStream.CopyTo(output);
                length = new FileInfo(file).Length;
            }
            catch (Exception)
            {
                Directory.Delete(folder, true);
                throw;
            }
            if (request.ContentLength64 >= 0 && length != request.ContentLength64)
            {
                Directory.Delete(folder, true);
                Program.Send(context, 400, "text/plain", "Got " + length + " of " + request.ContentLength64 + " bytes.");
                return;
            }
            string key = Key();
            File.WriteAllText(folder + ".delete", key);
            Console.WriteLine("{0}: {1} uploaded {2} ({3} bytes) as {4}", site, login, name, length, id);
            string delete = "http://" + (site == "megaupload.com" ? "www." : string.Empty) + site + "/delete/" + id + "/" + key;
            Program.Send(context, 200, "text/plain",
                "download=" + string.Format(shape.Link, id, Uri.EscapeDataString(name)) + "\ndelete=" + delete + "\n");
        }

        /// <summary>
        /// GET /delete/ID/KEY: removes the upload ID when KEY is its delete key; 404 otherwise.
        /// </summary>
        private static void Delete(HttpListenerContext context, string site, string id, string key)
        {
            lock (UploadLock)
            {
                string folder = Path.Combine(Program.Uploads, site, id);
                string keyFile = folder + ".delete";
                if (id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(keyFile) || File.ReadAllText(keyFile).Trim() != key)
                {
                    Program.NotFound(context);
                    return;
                }
                if (context.Request.HttpMethod == "GET")
                {
                    Directory.Delete(folder, true);
                    File.Delete(keyFile);
                }
            }
            Program.Send(context, 200, "text/plain", "The file " + id + " is deleted.");
        }

        /// <summary>
        /// The login of the request's Basic authorization when data/hosting/accounts.txt has it
        /// with that password for the site; null otherwise.
        /// </summary>
        private static string Login(HttpListenerRequest request, string site)
        {
            string header = request.Headers["Authorization"] ?? string.Empty;
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            string pair;
            try
            {
                pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = pair.IndexOf(':');
            if (colon < 0)
                return null;
            string login = pair.Substring(0, colon);
            string password = pair.Substring(colon + 1);
            // accounts.txt: site | login | password
            return Program.ReadCatalog(Path.Combine("hosting", "accounts.txt"))
                .Any(x => x.Length == 3 && x[0] == site && x[1] == login && x[2] == password) ? login : null;
        }

        /// <summary>
        /// A query value, unescaped as Uri.EscapeDataString escapes it.
        /// </summary>
        private static string Query(HttpListenerRequest request, string name)
        {
            string path = PathAndQuery(request);
            return path.Substring(path.IndexOf('?') + 1).Split('&')
                .Select(x => x.Split(new[] { '=' }, 2))
                .Where(x => x.Length == 2 && x[0] == name)
                .Select(x => Uri.UnescapeDataString(x[1]))
                .FirstOrDefault();
        }

        /// <summary>
        /// Path and query as the client sent them: Request.Url has unescaped some of it (%23 to #).
        /// </summary>
        private static string PathAndQuery(HttpListenerRequest request)
        {
            string raw = request.RawUrl;
            int scheme = raw.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0 && scheme < raw.IndexOf('/'))
            {
                int path = raw.IndexOf('/', scheme + 3);
                raw = path < 0 ? "/" : raw.Substring(path);
            }
            return raw;
        }

        private static void Attachment(HttpListenerResponse response, string name)
        {
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + name + "\"");
        }

        /// <summary>
        /// Reads a refused upload's body, so that the client, which writes it all before it
        /// reads the answer, gets the answer.
        /// </summary>
        private static void Drain(HttpListenerRequest request)
        {
            request.InputStream.CopyTo(Stream.Null);
        }

        private static string Key()
        {
            var bytes = new byte[12];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return string.Concat(bytes.Select(x => x.ToString("x2")));
        }

        private sealed class Shape
        {
            private static readonly Random Random = new Random();

            private readonly string alphabet;
            private readonly int length;

            public Shape(string share, string folder, string link, string alphabet, int length)
            {
                Share = new Regex(share, RegexOptions.IgnoreCase);
                Folder = new Regex(folder, RegexOptions.IgnoreCase);
                Link = link;
                this.alphabet = alphabet;
                this.length = length;
            }

            /// <summary>
            /// Share link pattern on path and query, with the groups id and (if the link has one) name.
            /// </summary>
            public Regex Share { get; private set; }

            public Regex Folder { get; private set; }

            /// <summary>
            /// Download link of an upload: {0} its id, {1} its escaped name.
            /// </summary>
            public string Link { get; private set; }

            public string NewId()
            {
                lock (Random)
                    return new string(Enumerable.Range(0, length).Select(i => alphabet[Random.Next(i == 0 && alphabet[0] == '0' ? 1 : 0, alphabet.Length)]).ToArray());
            }
        }
    }
}
