/*
 * Renames one selected download. It shows a rename dialog prefilled with the entry's current name
 * and, on OK, sends the name returned by the dialog to the engine.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class RenameCommand : CommandBase<DownloadEntry>
    {
        private readonly IEngineService engine;
        public RenameCommand(Form owner, IEngineService engine) : base(owner)
        {
            this.engine = engine;
        }

        #region Overrides of CommandBase

        protected override bool OnCanExecute(DownloadEntry[] context)
        {
            return context.Length == 1;
        }

        protected override void OnExecute(DownloadEntry[] context)
        {
            // The using block disposes the dialog on both the cancel and the OK paths.
            using (RenameForm form = new RenameForm(context[0].Name))
            {
                // Any dialog result other than OK leaves the name unchanged.
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return;

                engine.SetName(context[0], form.GetName());
            }
        }

        #endregion
    }
}
