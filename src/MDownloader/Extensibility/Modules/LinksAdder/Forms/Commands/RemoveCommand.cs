namespace MDownloader.Extensibility.Modules.LinksAdder.Forms.Commands
{
    using System.Linq;
    using System.Windows.Forms;
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Extensions.Commands;
    #region Implementation

    /// <summary>
    /// Provides an implementation of the <see cref="CommandBase"/> class that represents a command that removes
    /// items from list view.
    /// </summary>
    internal sealed class RemoveCommand : CommandBase
    {
        private readonly ListView view;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveCommand"/> class.
        /// </summary>
        /// <param name="owner">Form that serves as a context to the command.</param>
        /// <param name="view">UI control that is used to choose the command to execute.</param>
        public RemoveCommand(Form owner, ListView view)
            : base(owner)
        {
            this.view = view;
        }

        #endregion

        #region CommandBase Members

        /// <summary>
        /// Queries if the command can be executed.
        /// </summary>
        protected override bool OnCanExecute()
        {
            // True only while at least one row is selected, so the command is unavailable on an
            // empty selection.
            return view.GetSelectedItems().Any();
        }

        /// <summary>
        /// Invoked when command must perform action for its identifier.
        /// </summary>
        protected override void OnExecute()
        {
            // Each selected item is removed from the list view as the loop reaches it.
            foreach (var item in view.GetSelectedItems())
            {
                item.Remove();
            }
        }

        #endregion
    }

    #endregion
}
