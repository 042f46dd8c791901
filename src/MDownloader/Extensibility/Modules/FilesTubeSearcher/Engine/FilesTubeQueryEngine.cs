/*
 * Runs FilesTube API searches page by page through an IBrowser. Each page's XML is parsed with
 * FilesTubeResultSerializer, and the pages are merged into one FilesTubeResult. Entries can
 * optionally be cached by id, so repeated searches return the same entry objects. A page limit and
 * a minimum publication time decide when paging stops, and an extension and date predicate filter
 * the merged entries. Filter does a separate local word match on titles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Html.Engine.Browsing;
using Draridex.Commons.Extensions;
using MDownloader.Engine.Common;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    internal sealed class FilesTubeQueryEngine
    {
        #region Constants

        private const string DefaultKey = "YOUR_FILESTUBE_API_KEY";
        private const string LinkTemplate = "http://api.filestube.com/?key={0}&phrase={1}&page={2}&sort=dd";

        /// <summary>
        /// The parameterless-limit constructor uses this default. That constructor also leaves
        /// caching off.
        /// </summary>
        private const int DefaultQueryLimit = 30;

        #endregion

        #region Fields

        private readonly string key;
        private readonly int limit;
        private readonly bool caching;
        private readonly IBrowser browser;

        /// <summary>
        /// Maps an entry id to the first entry object seen with it, and is used only when caching
        /// is on.
        /// </summary>
        private readonly Dictionary<string, FilesTubeEntry> cache 
            = new Dictionary<string, FilesTubeEntry>();

        #endregion

        #region Constructors

        public FilesTubeQueryEngine(IBrowser browser)
        {
            this.key = DefaultKey;
            this.limit = DefaultQueryLimit;
            this.browser = browser;
        }

        public FilesTubeQueryEngine(IBrowser browser, int limit, bool caching)
        {
            this.key = DefaultKey;
            this.limit = limit;
            this.caching = caching;
            this.browser = browser;
        }

        public FilesTubeQueryEngine(IBrowser browser, int limit, bool caching, string key)
        {
            this.key = key;
            this.limit = limit;
            this.caching = caching;
            this.browser = browser;
        }

        #endregion

        #region Query Related Methods

        public FilesTubeResult Execute(FilesTubeQuery query)
        {
            // A new result has Page 0, so the first request asks for page 1.
            return Extend(query, new FilesTubeResult());
        }

        public FilesTubeResult Extend(FilesTubeQuery query, FilesTubeResult previous)
        {
            int count = 0;
            // Paging continues from the last page of the previous result. For example, a previous
            // Page of 3 starts at page 4.
            int pageCounter = previous.Page + 1;

            List<FilesTubeResult> results = new List<FilesTubeResult>();
            FilesTubeResultSerializer serializer = new FilesTubeResultSerializer();

            Predicate<FilesTubeEntry> predicate = GetPredicate(query);
            Predicate<FilesTubeEntry> boundary = GetBoundary(query);

            while (true)
            {
                string link = BuildQueryLink(query, pageCounter++);
                using (IResource resource = browser.GetResourceData(link, ResourceRange.Default))
                {
                    string toParse = resource.OpenStream().ReadStringToEnd();
                    XDocument contents = XDocument.Parse(toParse);

                    FilesTubeResult current = serializer.Deserialize(contents);

                    // Stop if there is no data
                    if (!current.HasEntries)
                    {
                        // An empty page means there is nothing further, so it is sealed to signal
                        // that extending is pointless.
                        current.Seal();
                        results.Add(current);
                        break;
                    }

                    // Make sure the entries themselves are consistent
                    current = CacheAndReplace(current);

                    // Seal if any entry falls outside the boundary
                    if (current.GetEntries().Length != current.GetEntries(boundary).Length)
                    {
                        current.Seal();
                    }

                    // Count includes every entry on the page, not just those passing the
                    // predicate. With limit 30 and 10 entries per page, paging stops after the
                    // third page.
                    count += current.Count;
                    results.Add(current);

                    // Stop under the following conditions
                    // - There are no entries in the filtered result
                    // - Entries-Transferred >= Limit
                    if (!current.GetEntries(boundary).Any() || count >= limit)
                    {
                        break;
                    }
                }
            }

            // The merge applies the extension and date predicate, so entries used for counting can
            // still be dropped here.
            return FilesTubeResult.Merge(predicate, results.ToArray());
        }

        #endregion

        public FilesTubeEntry[] Filter(string query, FilesTubeEntry[] entries)
        {
            List<FilesTubeEntry> retval = new List<FilesTubeEntry>(entries.Length);
            // The query is split on single spaces, and an entry is kept only when its title
            // contains every word, ignoring case. For example, "foo bar" matches "Bar.Foo.rar".
            // Empty words from doubled spaces match any title.
            string[] words = query.Split(' ');
            foreach (FilesTubeEntry entry in entries)
            {
                if (Filter(words, entry))
                {
                    retval.Add(entry);
                }
            }
            return retval.ToArray();
        }

        #region Private - String Helpers

        private string BuildQueryLink(FilesTubeQuery query, int page)
        {
            // Only the phrase is escaped; the extension is appended as given.
            string retval = string.Format(LinkTemplate, key, EscapePhrase(query.QueryString), page);
            if (!string.IsNullOrEmpty(query.Extension))
            {
                retval = retval + "&extension=" + query.Extension;
            }
            return retval;
        }

        private string EscapePhrase(string phrase)
        {
            return Uri.EscapeDataString(phrase);
        }

        private bool Filter(string[] words, FilesTubeEntry entry)
        {
            return words.All(x => entry.Title.ToLower().Contains(x.ToLower()));
        }

        #endregion

        #region Private - Predicates

        private Predicate<FilesTubeEntry> GetBoundary(FilesTubeQuery query)
        {
            // The boundary checks only the date. Extend uses it to decide when to seal and when to
            // stop paging.
            return x => query.MinimumPublicationTime == null
                || x.Added >= query.MinimumPublicationTime.Value;
        }

        private Predicate<FilesTubeEntry> GetPredicate(FilesTubeQuery query)
        {
            string[] extensions = BuildExtensionArray(query.Extension).ToArray();
            // For example, the extension "rar" becomes ".rar", so the title "Movie.RAR" passes
            // once lowercased. With no extension, any title passes.
            return x => (query.MinimumPublicationTime == null 
                || x.Added >= query.MinimumPublicationTime.Value)
                && (extensions.Length == 0 || extensions.Any(e => x.Title.ToLower().EndsWith(e)));
        }

        private IEnumerable<string> BuildExtensionArray(string extension)
        {
            if (!string.IsNullOrEmpty(extension))
            {
                yield return "." + extension;
            }
        }

        #endregion

        #region Private - Cache Integration

        [MethodImpl(MethodImplOptions.Synchronized)]
        private FilesTubeResult CacheAndReplace(FilesTubeResult entries)
        {
            if (!caching)
            {
                return entries;
            }

            // The rebuilt result copies Page and Total but not the sealed flag. Extend calls this
            // before it seals a non-empty page.
            FilesTubeResult retval = new FilesTubeResult()
            {
                Page = entries.Page,
                Total = entries.Total
            };
            foreach (FilesTubeEntry entry in entries.GetEntries())
            {
                // An id seen before returns the cached object, so analysis state already stored on
                // that entry carries over to later searches.
                if (cache.ContainsKey(entry.Id))
                {
                    retval.AddEntry(cache[entry.Id]);
                }
                else
                {
                    cache.Add(entry.Id, entry);
                    retval.AddEntry(entry);
                }
            }
            return retval;
        }

        #endregion
    }
}
