using System.Collections.Generic;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging.Commands
{
  /// <summary>
  /// Builds one check item per source, checked while the specification shows that source.
  /// </summary>
  internal sealed class ShowCommandBuilder : CommandBuilderBase<ContextMenuStrip, ToolStripItem>
  {
    private LogSource[] sources;
    private LogFilterSpecification specification;

    public ShowCommandBuilder(Form owner, LogSource[] sources, LogFilterSpecification specification)
      : base(owner)
    {
      this.sources = sources;
      this.specification = specification;
    }

    protected override bool OnIsAvailable()
    { return true; }

    protected override IEnumerable<ToolStripItem> OnBuild(ContextMenuStrip owner)
    {
      // Rebuilt at each opening, so the check marks follow the specification.
      foreach (var source in sources)
      {
        var item = new ToolStripMenuItem(source.Name) { Checked = specification.Contains(source) };
        owner.Bind(null, item, new ShowCommand(this.owner, source, specification));
        yield return item;
      }
    }
  }
}
