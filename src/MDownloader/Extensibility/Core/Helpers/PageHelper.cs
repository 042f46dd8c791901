/*
 * Collects the absolute URLs on a page by navigating the given browser to it and combining two
 * sources. The first is anchors whose targets are already absolute. The second is URL-like text
 * that a regular expression matches inside literal nodes not owned by style elements. The combined
 * result is deduplicated into an array.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Html.Engine.Browsing;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;

namespace MDownloader.Extensibility.Core.Helpers
{
    public static class PageHelper
    {
        private static string RegexPattern = @"(http|https):\/\/[\w\-_]+(\.[\w\-_]+)+([\w\-\.,@?^=%&:/~\+#]*[\w\-\@?^=%&/~\+#])?";

        public static Uri[] FindLinks(IBrowser browser, string url)
        {
            Page page = browser.NavigateTo(url);

            Regex regex = new Regex(RegexPattern);
            Uri dummy = null;

            // Relative targets are skipped rather than resolved against the page address.
            var absoluteLinks = from link in page.GetLinks()
                                where link.Target != null
                                where link.Target.IsAbsolute()
                                select new Uri(link.Target.Location);

            // Literals without an owner are skipped, as is text inside style blocks.
            var literals = from literal in page.GetDescendants()
                           where literal.Type == ElementType.Literal
                           where literal.Owner != null
                           where literal.Owner.Type != ElementType.Style
                           select (Literal)literal;

            // Each literal is split into lines, so a URL broken across a line break is not joined,
            // and matches that Uri.TryCreate rejects are dropped.
            var textLinks = from literal in literals
                            from line in literal.Content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                            select new { literal, line } into found
                            from Match match in regex.Matches(found.line)
                            select new { found.literal, match } into found
                            where found.match.Success
                            from Capture capture in found.match.Captures
                            select new { found, capture } into found
                            where Uri.TryCreate(found.capture.Value, UriKind.Absolute, out dummy)
                            select new Uri(found.capture.Value);

            // The same address found both as an anchor and in text appears once.
            return absoluteLinks.Concat(textLinks).Distinct().ToArray();
        }
    }
}
