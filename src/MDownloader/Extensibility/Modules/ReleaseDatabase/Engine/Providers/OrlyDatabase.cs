/*
 * Scrapes one page of results from a release listing site per call, while ProviderBase decides
 * which pages to request and when to stop. Each call builds a search address from the query text,
 * an optional group and the page number, and fetches it through the browser held by the base
 * class. Each child container of the element with id "releases" becomes a Release, built from its
 * timestamp, release and section children.
 */
namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Html.Engine.Domain;
    using Html.Engine.Domain.Core;
    using Html.Engine.Browsing;
    #region Implementation

    internal sealed class OrlyDatabase : ProviderBase
    {
        public static readonly Guid Id = new Guid("{68EDCC12-D1F2-4aa2-818C-7D6CA0723C07}");

        #region Constructors

        public OrlyDatabase(IBrowser browser, int limit)
            : base(browser, limit)
        {
        }

        #endregion
        #region ProviderBase members

        protected override Guid GetId()
        {
            return Id;
        }

        protected override string GetName()
        {
            return "ORLYDB";
        }

        protected override Release[] GetReleases(string query, string group, int segment)
        {
            var result = new List<Release>();
            // If no element with id "releases" is found, the next line's loop fails rather than
            // returning an empty page.
            var page = browser.NavigateTo(BuildUri(query, group, segment));

            var container = page.GetElementById("releases");

            foreach (var release in container.GetChildren<Container>())
            {
                var dateElement = release.GetChildren().FirstOrDefault(x => x.ClassName == "timestamp");
                var titleElement = release.GetChildren().FirstOrDefault(x => x.ClassName == "release");
                var categoryElement = release.GetChildren().FirstOrDefault(x => x.ClassName == "section");

                // An entry needs both a timestamp and a title; without either it is dropped
                // quietly, while a missing section only leaves the category empty.
                if (dateElement == null || titleElement == null)
                {
                    continue;
                }

                // DateTime.Parse throws on text it cannot read, which ends the whole call instead
                // of skipping just that entry.
                var date = DateTime.Parse(dateElement.GetChildren<Literal>().First().Content);
                var title = titleElement.GetChildren<Literal>().First().Content;
                var category = categoryElement == null
                    ? string.Empty
                    : categoryElement.GetChildren<LinkElement>().SelectMany(x => x.GetChildren<Literal>()).Select(x => x.Content).FirstOrDefault() ?? string.Empty;

                // The site search is not relied on to filter by group, so titles are checked again
                // here. With group "GRP", "Some.Name-grp" is kept and "Some.Name-GRP2" is dropped,
                // because the comparison ignores case and needs a "-GRP" ending.
                if (!string.IsNullOrEmpty(group))
                {
                    if (!title.EndsWith("-" + group, StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }
                }

                result.Add(new Release(category, title, date));
            }

            return result.ToArray();
        }

        #endregion
        #region Private methods

        private string BuildUri(string query, string group, int segment)
        {
            // With query "foo bar" and group "GRP", the text becomes "foo bar -GRP". It is then
            // split into "foo", "bar" and "-GRP" and joined as "foo+bar+-GRP".
            if (!string.IsNullOrEmpty(group))
            {
                query = query + " -" + group;
            }

            var parts = query
                .Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => Uri.EscapeUriString(part));

            // The page number goes in the path and the joined words go in the q parameter.
            var uri = string.Format("http://orlydb.com/{0}?q={1}", segment, string.Join("+", parts.ToArray()));

            return uri;
        }

        #endregion
    }

    #endregion
}
