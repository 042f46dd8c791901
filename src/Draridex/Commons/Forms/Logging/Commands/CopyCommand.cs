/*
 * Copies log entries to the clipboard as plain text, one line per entry. Entries come from the
 * logging manager and are narrowed by Filter to the stored sources and tags. Each line then holds
 * the date, the padded thread number and the content.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging.Commands
{
  internal sealed class CopyCommand : CommandBase
  {
    private ILoggingManager service;
    private LogSource[] sources;
    private LogTag[] tags;

    public CopyCommand(Form owner, ILoggingManager service, LogSource[] sources, LogTag[] tags)
      : base(owner)
    {
      this.service = service;
      this.sources = sources;
      this.tags = tags;
    }

    protected override bool OnCanExecute()
    { return true; }

    protected override void OnExecute()
    {
      // Filter treats an empty sources array as no source restriction and an empty tags array as
      // no tag restriction.
      var entries = service.GetAllEntries(sources).Filter(sources, tags);

      var lines = from entry in entries select BuildLine(entry);
      var text = string.Join(Environment.NewLine, lines.ToArray());

      // When no entry passes the filter the joined text is empty, and Clipboard.SetText rejects an
      // empty string, so the clipboard is left untouched.
      if (text.Length > 0)
        Clipboard.SetText(text, TextDataFormat.Text);
    }

    /// <summary>
    /// The thread number is right-aligned to four columns, e.g. thread 7 becomes "   7", so content
    /// lines up for thread numbers below 10000.
    /// </summary>
    private string BuildLine(LogEntry entry)
    { return string.Format("{0} {1} {2}", entry.Date, entry.Thread.ToString().PadLeft(4, ' '), entry.Content); }
  }
}
