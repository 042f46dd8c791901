/*
 * Passes one resource's location, as a string, to Process.Start. OnCanExecute always returns true,
 * so whoever creates the command decides when it is offered.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using MDownloader.Engine;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms.Commands.Main.Items
{
    internal sealed class OpenLinkInBrowserCommand : CommandBase
    {
        /// <summary>
        /// The resource is captured at construction, and its Location is read only when the command
        /// executes.
        /// </summary>
        private readonly Resource source;

        public OpenLinkInBrowserCommand(Form owner, Resource source) : base(owner)
        {
            this.source = source;
        }

        #region Overrides of CommandBase

        protected override bool OnCanExecute()
        {
            return true;
        }

        protected override void OnExecute()
        {
            Process.Start(source.Location.ToString());
        }

        #endregion
    }
}
