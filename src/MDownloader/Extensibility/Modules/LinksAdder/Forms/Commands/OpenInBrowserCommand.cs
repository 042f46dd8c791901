namespace MDownloader.Extensibility.Modules.LinksAdder.Forms.Commands
{
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Extensions.Commands;
    using Engine;

    #region Implementation

    /// <summary>
    /// Provides an implementation of the <see cref="CommandBase"/> class that represents the command which opens
    /// browser at link and preview page.
    /// </summary>
    internal sealed class OpenInBrowserCommand : CommandBase
    {
        private readonly ListView view;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenInBrowserCommand"/> class.
        /// </summary>
        /// <param name="owner">Form that serves as a context to the command.</param>
        /// <param name="view">UI control that is used to choose the command to execute.</param>
        public OpenInBrowserCommand(Form owner, ListView view)
            : base(owner)
        {
            this.view = view;
        }

        #endregion

        #region CommandBase Members

        /// <summary>
        /// Determines if command CAN be executed.
        /// </summary>
        protected override bool OnCanExecute()
        {
            // Exactly one row must be selected, so First() in OnExecute always has an element.
            return view.SelectedIndices.Count == 1;
        }

        /// <summary>
        /// Executes the real logic.
        /// </summary>
        protected override void OnExecute()
        {
            // The location is passed to the shell, which opens it with the default handler for
            // that address.
            Process.Start(view.GetSelectedValues<ILinkInfo>().First().Location);
        }

        #endregion
    }

    #endregion
}
