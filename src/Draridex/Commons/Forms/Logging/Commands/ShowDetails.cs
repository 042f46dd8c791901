using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging.Commands
{
  /// <summary>
  /// Shows the single selected entry in a details dialog.
  /// </summary>
  internal sealed class ShowDetails : CommandBase
  {
    private ListView view;

    public ShowDetails(Form owner, ListView view)
      : base(owner)
    { this.view = view; }

    protected override bool OnCanExecute()
    { return (view.SelectedIndices.Count == 1); }

    protected override void OnExecute()
    {
      var entry = view.GetSelectedValues<LogEntry>().First();

      using (var form = new LogDetailsForm(entry))
        form.ShowDialog(owner);
    }
  }
}
