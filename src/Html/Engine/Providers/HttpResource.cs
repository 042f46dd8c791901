using System;
using System.IO;
using System.Net;
using Html.Engine.Browsing;

namespace Html.Engine.Providers
{
    /// <summary>
    /// A response of HttpResourceLoader; disposing it closes the response.
    /// </summary>
    internal sealed class HttpResource : IResource
    {
        private readonly HttpWebResponse response;

        public HttpResource(HttpWebResponse response)
        {
            this.response = response;
        }

        /// <summary>
        /// The address that answered, after any redirect.
        /// </summary>
        public Uri Location
        {
            get { return response.ResponseUri; }
        }

        /// <summary>
        /// -1 when the response does not say.
        /// </summary>
        public Int64 Size
        {
            get { return response.ContentLength; }
        }

        public Boolean IsBinaryStream()
        {
            return !IsHtmlStream() && !GetContentType().StartsWith("text/");
        }

        public Boolean IsHtmlStream()
        {
            return GetContentType().StartsWith("text/html");
        }

        public Boolean IsImageStream()
        {
            return GetContentType().StartsWith("image/");
        }

        /// <summary>
        /// The response header of that name, or null.
        /// </summary>
        public String GetProperty(String name)
        {
            return response.Headers[name];
        }

        public Stream OpenStream()
        {
            return response.GetResponseStream();
        }

        public void Dispose()
        {
            response.Close();
        }

        private String GetContentType()
        {
            return (response.ContentType ?? "").ToLowerInvariant();
        }
    }
}
