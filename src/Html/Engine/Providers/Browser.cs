using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Html.Engine.Browsing;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Serialization;

namespace Html.Engine.Providers
{
    /// <summary>
    /// Loads pages and resources over HTTP, keeping cookies from one request to the next. Pages
    /// are decoded by their charset and their relative links resolved against their address.
    /// </summary>
    public sealed class Browser : IBrowser, IBrowsingInterface
    {
        /// <summary>
        /// Takes the name after "charset=", with an optional quote before it. For 'text/html;
        /// charset="utf-8"' it takes utf-8.
        /// </summary>
        private static readonly Regex CharsetPattern = new Regex(@"charset\s*=\s*[""']?([\w\-.:]+)", RegexOptions.IgnoreCase);

        private readonly BrowserConfiguration configuration = new BrowserConfiguration();
        /// <summary>
        /// One container serves every request, so cookies set by one response, such as a session
        /// after a login, go with the later requests.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly IResourceLoader loader = new HttpResourceLoader();
        private readonly IPageDeserializer deserializer = new PageDeserializer();

        public BrowserConfiguration Configuration
        {
            get { return configuration; }
        }

        public Page NavigateTo(String location)
        {
            return NavigateToAs<Page>(location);
        }

        public T NavigateToAs<T>(String location) where T : Element
        {
            // The resource is disposed once its page has been read.
            using (var resource = loader.Get(cookies, configuration, ResourceRange.Default, location))
                return Read<T>(resource, location);
        }

        public IBrowsingInterface GetInterface()
        {
            return this;
        }

        /// <summary>
        /// The resource is returned unread; the caller disposes it.
        /// </summary>
        public IResource GetResourceData(String resource, ResourceRange range)
        {
            return loader.Get(cookies, configuration, range, resource);
        }

        /// <summary>
        /// The parameters go in the query string, or for POST in a form body with the headers.
        /// </summary>
        public IResource GetResourceData(IResourceable resource, ResourceRange range)
        {
            // Names and values are percent-escaped, and a null value is sent as empty. Name "a b"
            // with value "1&2" gives "a%20b=1%262".
            var query = String.Join("&", resource.Parameters.Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value ?? "")));

            // The method is compared without case; any method other than POST is sent as GET.
            if (String.Equals(resource.Method, "POST", StringComparison.OrdinalIgnoreCase))
            {
                // Two headers with the same name make ToDictionary throw.
                var headers = resource.Headers.ToDictionary(header => header.Name, header => header.Value);
                // ASCII is enough because the escaped query holds only ASCII characters.
                using (var data = new MemoryStream(Encoding.ASCII.GetBytes(query)))
                    return loader.Post(cookies, configuration, range, resource.Location, resource.Encoding, data, headers);
            }

            return loader.Get(cookies, configuration, range, AppendQuery(resource.Location, query));
        }

        public IResourceInfo GetResourceInfo(String resource)
        {
            return loader.Head(cookies, configuration, resource);
        }

        public IResourceInfo GetResourceInfo(IResourceable resource)
        {
            return loader.Head(cookies, configuration, resource.Location);
        }

        public Page Submit(ISubmittable resource)
        {
            return SubmitAs<Page>(resource);
        }

        public T SubmitAs<T>(ISubmittable resource) where T : Element
        {
            using (var data = GetResourceData(resource, ResourceRange.Default))
                return Read<T>(data, resource.Location);
        }

        Page IBrowsingInterface.Follow(LinkElement target)
        {
            return NavigateTo(target.Target.Location);
        }

        private T Read<T>(IResource resource, String location) where T : Element
        {
            byte[] data;
            using (var stream = resource.OpenStream())
            using (var buffer = new MemoryStream())
            {
                // The whole body is buffered, since its bytes are needed twice: to find the
                // charset and to decode.
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }

            var result = deserializer.Deserialize<T>(GetEncoding(resource, data).GetString(data));
            if (result == null)
                return null;

            var http = resource as HttpResource;
            // Relative links resolve against the address the HTTP resource reports. Otherwise they
            // resolve against the requested location, which must then be absolute for new Uri.
            var page = http != null ? http.Location : new Uri(location);
            foreach (var link in result.GetDescendants<LinkElement>().Where(x => x.Target != null && !x.Target.IsAbsolute()))
            {
                Uri uri;
                // A link that cannot be resolved keeps its relative target.
                if (Uri.TryCreate(page, link.Target.Location, out uri))
                    link.Target = new Link(uri.AbsoluteUri);
            }

            return result;
        }

        /// <summary>
        /// The charset of the Content-Type header, else of a meta element near the top of the
        /// page, else UTF-8.
        /// </summary>
        private static Encoding GetEncoding(IResource resource, byte[] data)
        {
            var match = CharsetPattern.Match(resource.GetProperty("Content-Type") ?? "");
            if (!match.Success)
                match = CharsetPattern.Match(Encoding.ASCII.GetString(data, 0, Math.Min(data.Length, 1024)));

            if (match.Success)
            {
                try
                {
                    // An unknown charset name throws ArgumentException and falls through to UTF-8.
                    return Encoding.GetEncoding(match.Groups[1].Value);
                }
                catch (ArgumentException)
                {
                }
            }

            return Encoding.UTF8;
        }

        private static String AppendQuery(String location, String query)
        {
            if (query.Length == 0)
                return location;

            // "a?x=1" with "y=2" gives "a?x=1&y=2"; "a" with "y=2" gives "a?y=2".
            return location + (location.Contains("?") ? "&" : "?") + query;
        }
    }
}
