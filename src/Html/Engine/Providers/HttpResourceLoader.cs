using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Html.Engine.Browsing;

namespace Html.Engine.Providers
{
    /// <summary>
    /// Loads resources over HTTP. A failed request throws its WebException, a 404 included.
    /// </summary>
    internal sealed class HttpResourceLoader : IResourceLoader
    {
        private const String UserAgent = "Mozilla/5.0 (compatible; Html.Engine)";

        public IResourceInfo Head(CookieContainer cookies, BrowserConfiguration configuration, String resource)
        {
            var request = CreateRequest(cookies, configuration, ResourceRange.Default, resource, "HEAD");
            // The cast holds for http and https addresses.
            return new HttpResource((HttpWebResponse)request.GetResponse());
        }

        public IResource Get(CookieContainer cookies, BrowserConfiguration configuration, ResourceRange range, String resource)
        {
            var request = CreateRequest(cookies, configuration, range, resource, "GET");
            return new HttpResource((HttpWebResponse)request.GetResponse());
        }

        public IResource Post(CookieContainer cookies, BrowserConfiguration configuration, ResourceRange range, String resource, String encoding, Stream data, IDictionary<String, String> headers)
        {
            var request = CreateRequest(cookies, configuration, range, resource, "POST");
            // The encoding argument is sent as the Content-Type header.
            request.ContentType = encoding;
            if (headers != null)
                foreach (var header in headers)
                    request.Headers[header.Key] = header.Value;

            // The body must be written and its stream closed before the response is requested.
            using (var body = request.GetRequestStream())
                data.CopyTo(body);

            return new HttpResource((HttpWebResponse)request.GetResponse());
        }

        /// <summary>
        /// The proxy is set only when the configuration names one; otherwise the request keeps
        /// the system default. A null timeout keeps the request's default.
        /// </summary>
        private static HttpWebRequest CreateRequest(CookieContainer cookies, BrowserConfiguration configuration, ResourceRange range, String resource, String method)
        {
            var request = (HttpWebRequest)WebRequest.Create(resource);
            request.Method = method;
            request.CookieContainer = cookies;
            request.UserAgent = UserAgent;
            // Compressed gzip and deflate responses are unpacked before the caller reads them.
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            if (configuration.TimeOut.HasValue)
            {
                // A timeout of 30 seconds gives 30000 ms, used for connecting and, below, for each
                // read and write.
                request.Timeout = (int)configuration.TimeOut.Value.TotalMilliseconds;
                request.ReadWriteTimeout = request.Timeout;
            }

            if (configuration.Proxy != null)
            {
                var proxy = new WebProxy(configuration.Proxy);
                if (configuration.IsProxyAuthenticationRequired())
                    proxy.Credentials = new NetworkCredential(configuration.Username, configuration.Password);

                request.Proxy = proxy;
            }

            // Both ends are inclusive: From 100 and To 199 ask for 100 bytes. From 100 alone asks
            // for the rest from byte 100. From 0 alone sends no range and gets the whole resource.
            if (range.To.HasValue)
                request.AddRange(range.From, range.To.Value);
            else if (range.From != 0)
                request.AddRange(range.From);

            return request;
        }
    }
}
