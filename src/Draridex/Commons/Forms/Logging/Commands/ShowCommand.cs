/*
 * Toggles whether one log source belongs to a filter specification: executing removes the source
 * if present, otherwise adds it.
 */
using System;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging.Commands
{
  internal sealed class ShowCommand : CommandBase
  {
    private readonly LogSource source;
    private readonly LogFilterSpecification specification;

    public ShowCommand(Form owner, LogSource source, LogFilterSpecification specification)
      : base(owner)
    {
      this.source = source;
      this.specification = specification;
    }

    protected override bool OnCanExecute()
    { return true; }

    protected override void OnExecute()
    {
      // Running the command twice restores the original membership, e.g. an absent source becomes
      // present, then absent again.
      if (specification.Contains(source))
        specification.RemoveSource(source);
      else
        specification.AddSources(source);
    }
  }
}
