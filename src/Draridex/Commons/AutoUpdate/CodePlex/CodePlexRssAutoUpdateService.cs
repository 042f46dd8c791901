/*
 * Checks a project's release RSS feed for a version newer than the one given at construction. Both
 * public methods download the feed anew, keep the item titles the shared regex matches, and turn
 * the captured numbers into Version values. Every failure, including the absence of a newer
 * version, reaches the caller as a NotAvailableException.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace Draridex.Commons.AutoUpdate.CodePlex
{
    public class CodePlexRssAutoUpdateService : IAutoUpdateService
    {
        private const string RssLink = "http://{0}.codeplex.com/Project/ProjectRss.aspx?ProjectRSSFeed=codeplex%3a%2f%2frelease%2f{0}";
        private readonly string project;
        private readonly Version currentVersion;
        private readonly Regex regex;

        public CodePlexRssAutoUpdateService(string project, string currentVersion)
        {
            this.project = project.ToLower();
            // Throws at construction if the string is not a valid version, and this error is not
            // wrapped.
            this.currentVersion = new Version(currentVersion);
            regex = new Regex(@"-(?<Version>[0-9]+\.[0-9]+\.[0-9]+)\.[0-9]+");
        }

        public bool IsNewerVersionAvailable()
        {
            try
            {
                var document = GetRssDocument();
                var versions = from channel in document.Root.Elements("channel")
                               from item in channel.Elements("item")
                               select new { item, title = item.Element("title").Value } into e
                               select new { e, match = regex.Match(e.title) } into e
                               where e.match.Success
                               select new { e, version = new Version(e.match.Groups[1].Value) } into e
                               orderby e.version.Major, e.version.Minor, e.version.Revision
                               select e.version;
                // True when any feed version compares greater, e.g. current 1.2.3 against feed
                // 1.3.0; an empty feed gives false.
                return versions.Any(x => x > currentVersion);
            }
            catch (Exception e)
            {
                throw new NotAvailableException(e.Message, e);
            }
        }

        public string GetNewestVersionInfo()
        {
            try
            {
                var document = GetRssDocument();
                var versions = from channel in document.Root.Elements("channel")
                               from item in channel.Elements("item")
                               select new { item, title = item.Element("title").Value } into e
                               select new { e, match = regex.Match(e.title) } into e
                               where e.match.Success
                               select new { e, version = new Version(e.match.Groups[1].Value) } into e
                               orderby e.version.Major descending, e.version.Minor descending, e.version.Build descending
                               select e.version;
                // This exception is caught below, so the caller receives it as the inner exception
                // of a new one with the same message.
                if (!versions.Any(x => x > currentVersion))
                {
                    throw new NotAvailableException("There is not any new version available.", null);
                }
                // After the descending sort, the first item is the highest version, printed in
                // three parts such as 1.3.0.
                return versions.First().ToString();

            }
            catch (Exception e)
            {
                throw new NotAvailableException(e.Message, e);
            }
        }

        private XDocument GetRssDocument()
        {
            var link = string.Format(RssLink, project);
            // Ignoring the DTD lets feeds that declare one load instead of failing, and
            // whitespace-only nodes are dropped.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, IgnoreWhitespace = true };
            using (var reader = XmlReader.Create(link, settings))
            {
                return XDocument.Load(reader);
            }
        }
    }
}
