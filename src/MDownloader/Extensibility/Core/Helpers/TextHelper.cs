/*
 * Finds web addresses in plain text by splitting it before each http or https scheme, matching the
 * pattern in each piece, and keeping only matches that parse as absolute URIs.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MDownloader.Extensibility.Core.Helpers
{
    public static class TextHelper
    {
        private static string RegexPattern = @"http(s)?://([\w+?\.\w+])+([a-zA-Z0-9\~\!\@\#\$\%\^\&amp;\*\(\)_\-\=\+\\\/\?\.\:\;\'\,]*)?";

        public static Uri[] FindLinks(string text)
        {
            string[] parts = Regex.Split(text, "(?=https?://)");
            Uri dummy = null;

            var links = from part in parts
                        select new
                        {
                            part,
                            result = Regex.Match(part, RegexPattern)
                        } into found
                        from Capture capture in found.result.Captures
                        select new { found, capture } into found
                        where Uri.TryCreate(found.capture.Value, UriKind.Absolute, out dummy)
                        select new Uri(found.capture.Value, UriKind.Absolute);

            // Duplicates are kept, in order of appearance.
            return links.ToArray();
        }
    }
}
