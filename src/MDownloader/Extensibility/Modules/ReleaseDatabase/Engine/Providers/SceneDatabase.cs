/*
 * Scrapes one page of a release listing site for ProviderBase, reading the first table on the
 * page. For each row it takes the date from cell 0 and the category from the link text in cell 1.
 * The title is the plain text of cell 4 followed by the text of its link. Rows missing a date,
 * title text or link are skipped, and titles are filtered by group ending when a group is given.
 */
namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Engine.Providers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Html.Engine;
    using Html.Engine.Domain;
    using Html.Engine.Domain.Core;
    using Html.Engine.Domain.Tables;
    using Html.Engine.Browsing;

    #region Implementation

    internal sealed class SceneDatabase : ProviderBase
    {
        public static readonly Guid Id = new Guid("{CA96080B-6E0D-473c-86A0-815C4A2D8ADD}");

        #region Constructors

        public SceneDatabase(IBrowser browser, int limit)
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
            return "SCENEDB";
        }

        protected override Release[] GetReleases(string query, string group, int segment)
        {
            var result = new List<Release>();
            var page = browser.NavigateTo(BuildUri(query, group, segment));

            // Only the first table on the page is read. If the page has no table, First throws.
            var table = page.GetDescendants<Table>().First();

            var rows = table
                .GetRows();

            foreach (var row in rows)
            {
                var cells = table.GetCells(row);
                var dateText = cells[0].GetChildren<Literal>().Select(x => x.Content).FirstOrDefault();
                var categoryText = cells[1].GetChildren<LinkElement>().SelectMany(x => x.GetChildren<Literal>()).Select(x => x.Content).FirstOrDefault();
                var titleText = cells[4].GetChildren<Literal>().Select(x => x.Content).FirstOrDefault();
                var link = cells[4].GetChildren<LinkElement>().SelectMany(x => x.GetChildren<Literal>()).Select(x => x.Content).FirstOrDefault();


                // Header or layout rows that lack any of these three pieces are skipped instead of
                // failing.
                if (dateText == null || titleText == null || link == null)
                {
                    continue;
                }

                // The date must match day-month-year followed by hours and minutes, read with the
                // invariant culture. Any other form throws and ends the call.
                var date = DateTime.ParseExact(dateText, "dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                // The literal text and the link text are joined to make the full title, which is
                // also the key that Release equality and de-duplication use.
                var title = titleText + link;

                var category = categoryText ?? string.Empty;

                // The group check is the same as in the other provider: the title must end with
                // "-" and the group, ignoring case.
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
            if (!string.IsNullOrEmpty(group))
            {
                // A group "GRP" turns "foo bar" into the words foo, bar and -GRP, which are joined
                // with "+".
                query = query + " -" + group;
            }

            var parts = query
                .Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => Uri.EscapeUriString(part));

            // The placeholders are given in reverse order: the joined words fill preq and the page
            // number fills page.
            var uri = string.Format("http://pre.scenedb.org/index.php?preq={1}&page={0}", segment, string.Join("+", parts.ToArray()));

            return uri;
        }

        #endregion
    }

    #endregion
}
