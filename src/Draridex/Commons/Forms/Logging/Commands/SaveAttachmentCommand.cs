/*
 * Copies one attachment's file to a path the user picks in a save dialog. The command is enabled
 * only when the attachment has a location and that file exists.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;
using System.IO;

namespace Draridex.Commons.Forms.Logging.Commands
{
  internal sealed class SaveAttachmentCommand : CommandBase
  {
    private LogAttachmentInfo attachment;

    public SaveAttachmentCommand(Form owner, LogAttachmentInfo attachment)
      : base(owner)
    { this.attachment = attachment; }

    protected override bool OnCanExecute()
    { return (!string.IsNullOrEmpty(attachment.Location) && File.Exists(attachment.Location)); }

    protected override void OnExecute()
    {
      // An empty location ends execution before any dialog is shown.
      if (string.IsNullOrEmpty(attachment.Location))
        return;

      using (var dialog = new SaveFileDialog())
      {
        dialog.AutoUpgradeEnabled = true;
        dialog.CreatePrompt = false;
        dialog.OverwritePrompt = true;

        // The whole attachment is read into memory and written in one step; an existing target is
        // replaced only after the overwrite prompt is accepted.
        if (dialog.ShowDialog(owner) == DialogResult.OK)
          File.WriteAllBytes(dialog.FileName, File.ReadAllBytes(attachment.Location));
      }
    }
  }
}
