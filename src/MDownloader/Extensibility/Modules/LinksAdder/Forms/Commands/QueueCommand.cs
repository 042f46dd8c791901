namespace MDownloader.Extensibility.Modules.LinksAdder.Forms.Commands
{
    using System.Linq;
    using System.Windows.Forms;
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Extensions.Commands;
    using Engine;
    #region Implementation

    /// <summary>
    /// Provides an implementation of the <see cref="CommandBase"/> class that represents the command that queues
    /// links to download manager.
    /// </summary>
    internal sealed class QueueCommand : CommandBase
    {
        private readonly ListView view;
        private readonly LinksAdderModule module;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="QueueCommand"/> class.
        /// </summary>
        /// <param name="owner">Form that serves as a context to the command.</param>
        /// <param name="view">UI control that is used to choose the command to execute.</param>
        /// <param name="module">Instance of core module.</param>
        public QueueCommand(Form owner, ListView view, LinksAdderModule module)
            : base(owner)
        {
            this.view = view;
            this.module = module;
        }

        #endregion

        #region CommandBase Members

        /// <summary>
        /// Queries if the command can be executed.
        /// </summary>
        protected override bool OnCanExecute()
        {
            // An empty selection is rejected first, because All() on an empty sequence would
            // otherwise return true.
            if (!view.GetSelectedItems().Any())
            {
                return false;
            }

            // Every selected row must carry a RecognizedLink in its Tag, since OnExecute casts the
            // Tag without checking it.
            return view.GetSelectedItems().All(x => x.Tag is RecognizedLink);
        }

        /// <summary>
        /// Invoked when command must perform action for its identifier.
        /// </summary>
        protected override void OnExecute()
        {
            // This query is lazy and is enumerated once for queueing and once for removal, so it
            // reads the selection twice.
            var entries =
                from item in view.GetSelectedItems()
                select new { Link = (RecognizedLink)item.Tag, Item = item };

            // Links are queued before any rows are removed, while the selection still describes
            // them; removing first would leave nothing to enumerate.
            module.Queue(
                    (from entry in entries
                     select entry.Link).ToArray(),
                    false);

            // The items are copied to an array first so removal does not change the selection
            // being enumerated, and removal runs in reverse order.
            foreach (var item in (from entry in entries
                                  select entry.Item).ToArray().Reverse())
            {
                item.Remove();
            }
        }

        #endregion
    }

    #endregion
}
