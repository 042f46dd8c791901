/*
 * Builds one context-menu item per attachment of the selected log entry, each bound to a
 * SaveAttachmentCommand for that attachment. The builder is available only when exactly one row is
 * selected.
 */
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;
using System.Collections.Generic;
using Draridex.Commons.Extensions;

namespace Draridex.Commons.Forms.Logging.Commands
{
  internal sealed class SaveAttachmentCommandBuilder : CommandBuilderBase<ContextMenuStrip, ToolStripItem>
  {
    private ListView view;
    private ILoggingManager service;
    private LogSource[] sources;

    public SaveAttachmentCommandBuilder(Form owner, ListView view, ILoggingManager service, LogSource[] sources)
      : base(owner)
    {
      this.view = view;
      this.service = service;
      this.sources = sources;
    }

    protected override bool OnIsAvailable()
    { return (view.SelectedIndices.Count == 1); }

    protected override IEnumerable<ToolStripItem> OnBuild(ContextMenuStrip owner)
    {
      // This is checked again because this lazy iterator may run after the selection changed. With
      // zero or several rows selected, no items are produced.
      if (view.SelectedIndices.Count == 1)
      {
        // With exactly one index selected, First takes that row's LogEntry.
        var entry = view.GetSelectedValues<LogEntry>().First();
        var attachments = entry.GetAttachments();

        foreach (var attachment in attachments)
        {
          // Items are created even for attachments whose file is missing; their command's
          // OnCanExecute then returns false.
          var menu = new ToolStripMenuItem(attachment.Name);

          owner.Bind(null, menu, new SaveAttachmentCommand(this.owner, attachment));

          yield return menu;
        }

        yield break;
      }
    }
  }
}
