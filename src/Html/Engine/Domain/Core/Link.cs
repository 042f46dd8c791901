using System;

namespace Html.Engine.Domain.Core
{
    /// <summary>
    /// Location of a resource as written in the page, or resolved against the page by the browser.
    /// </summary>
    public sealed class Link
    {
        public Link(string location)
        {
            Location = location;
        }

        public string Location { get; private set; }

        /// <summary>
        /// Null for a missing or blank location.
        /// </summary>
        public static Link Parse(string location)
        {
            if(String.IsNullOrWhiteSpace(location))
                return null;

            return new Link(location.Trim());
        }

        /// <summary>
        /// Only http and https count: Mono reads "/path" as an absolute file URI.
        /// </summary>
        public bool IsAbsolute()
        {
            Uri uri;
            return Uri.TryCreate(Location, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
