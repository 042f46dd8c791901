/*
 * Builds a search query from the selected release's title and hands it, with the owner form, to a
 * search component. The command is enabled only when exactly one list item is selected.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Extensibility.Components;
using MDownloader.Extensibility.Modules.ReleaseDatabase.Engine;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms.Commands {
    internal sealed class SearchForItCommand : CommandBase {
        #region Initialization

        public SearchForItCommand(Form owner, ISearchForItComponent searcher, ListView view)
            : base(owner) {
            this.view = view;
            this.searcher = searcher;
        }

        #endregion

        #region Overrides

        protected override bool OnCanExecute() {
            return (this.view.SelectedIndices.Count == 1);
        }

        protected override void OnExecute() {
            foreach (var release in this.view.GetSelectedValues<Release>()) {
                // Each selected release produces one call to the searcher. Under the
                // single-selection rule of OnCanExecute, that makes exactly one search.
                this.searcher.SearchForIt(this.owner, this.BuildQueryString(release));
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Splits the title on dots, spaces, hyphens and underscores, drops the empty pieces and
        /// joins the rest with single spaces. For example, "Some.Title-2010__X" splits into "Some",
        /// "Title", "2010" and "X" and becomes "Some Title 2010 X".
        /// </summary>
        private string BuildQueryString(Release release) {
            var split = release.Title.Split(new[] {
                '.',
                ' ',
                '-',
                '_'
            }, StringSplitOptions.RemoveEmptyEntries).Select(part => part);
            return (string.Join(" ", split.ToArray()));
        }

        #region Fields

        private readonly ListView view;
        private readonly ISearchForItComponent searcher;

        #endregion

        #endregion
    }
}
