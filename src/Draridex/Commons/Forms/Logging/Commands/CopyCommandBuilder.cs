/*
 * Builds the copy entries of a context menu. It yields an "All" item, then a separator and one
 * item per configured source when any exist. Each item is bound to its own CopyCommand, which
 * shares the manager and tags but has its own source list.
 */
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;
using Draridex.Commons.Extensions;
using System.Collections.Generic;

namespace Draridex.Commons.Forms.Logging.Commands
{
  internal sealed class CopyCommandBuilder : CommandBuilderBase<ContextMenuStrip, ToolStripItem>
  {
    private ListView view;
    private ILoggingManager service;
    private LogSource[] sources;
    private LogTag[] tags;

    public CopyCommandBuilder(Form owner, ListView view, ILoggingManager service, LogSource[] sources, LogTag[] tags)
      : base(owner)
    {
      this.view = view;
      this.service = service;
      this.sources = sources;
      this.tags = tags;
    }

    protected override bool OnIsAvailable()
    { return true; }

    public override bool IsStatic()
    { return true; }

    /// <summary>
    /// This is a lazy iterator, so items are created and bound only as the caller enumerates the
    /// result.
    /// </summary>
    protected override IEnumerable<ToolStripItem> OnBuild(ContextMenuStrip owner)
    {
      // add common commands
      var all = new ToolStripMenuItem("All");
      // The empty source array makes Filter skip the source check, so this item copies every entry
      // that passes the tag filter.
      owner.Bind(null, all, new CopyCommand(this.owner, this.service, new LogSource[] { }, this.tags));
      yield return all;

      // With no sources the menu holds only "All", with no trailing separator.
      if (sources.Length > 0)
      {
        yield return new ToolStripSeparator();

        foreach (var source in sources)
        {
          // Each pass creates a new menu item; reassigning the local leaves the items already
          // yielded unchanged.
          all = new ToolStripMenuItem(source.Name);
          owner.Bind(null, all, new CopyCommand(this.owner, this.service, new LogSource[] { source }, this.tags));
          yield return all;
        }
      }
    }
  }
}
