/*
 * Copies the title of the selected release in a list view to the clipboard as plain text. The
 * command is enabled only when exactly one item is selected.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Extensibility.Modules.ReleaseDatabase.Engine;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms.Commands {
    internal sealed class CopyCommand : CommandBase {
        #region Initialization

        public CopyCommand(Form owner, ListView view)
            : base(owner) {
            this.view = view;
        }

        #endregion

        #region Overrides

        protected override bool OnCanExecute() {
            return (this.view.SelectedIndices.Count == 1);
        }

        protected override void OnExecute() {
            // GetSelectedValues<Release> yields the releases behind the selected items. With the
            // single selection that OnCanExecute requires, the clipboard is set once, replacing
            // whatever it held.
            foreach (var release in this.view.GetSelectedValues<Release>()) {
                Clipboard.SetText(release.Title, TextDataFormat.Text);
            }
        }

        #endregion

        #region Fields

        private readonly ListView view;

        #endregion
    }
}
