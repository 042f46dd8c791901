using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging.Commands
{
  /// <summary>
  /// Opens one entry attachment with the program the shell associates with its name.
  /// </summary>
  internal sealed class OpenAttachmentCommand : CommandBase
  {
    private LogAttachmentInfo attachment;

    public OpenAttachmentCommand(Form owner, LogAttachmentInfo attachment)
      : base(owner)
    { this.attachment = attachment; }

    protected override bool OnCanExecute()
    { return (!string.IsNullOrEmpty(attachment.Location) && File.Exists(attachment.Location)); }

    protected override void OnExecute()
    {
      if (string.IsNullOrEmpty(attachment.Location))
        return;

      // The stored file has a temporary name; a copy under the attachment's own name lets the
      // shell pick the program by its extension.
      var path = Path.Combine(Path.GetTempPath(), attachment.Name);
      File.Copy(attachment.Location, path, true);
      Process.Start(path);
    }
  }
}
