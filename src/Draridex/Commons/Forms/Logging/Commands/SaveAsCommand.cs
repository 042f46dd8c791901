/*
 * Exports filtered log entries to an XML file the user chooses. After the save dialog is
 * confirmed, entries are fetched and filtered by the stored sources and tags. Each entry becomes
 * an Entry element holding its source's tags, date, thread, level name, source code and name,
 * CDATA content, and any existing attachment files embedded as Base64. All Entry elements go under
 * a single Logs root, which is saved to the chosen path.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Logging;
using System.Xml.Linq;
using System.IO;

namespace Draridex.Commons.Forms.Logging.Commands
{
  internal sealed class SaveAsCommand : CommandBase
  {
    private ListView view;
    private ILoggingManager service;
    private LogSource[] sources;
    private LogTag[] tags;

    public SaveAsCommand(Form owner, ListView view, ILoggingManager service, LogSource[] sources, LogTag[] tags)
      : base(owner)
    {
      this.view = view;
      this.service = service;
      this.sources = sources;
      this.tags = tags;
    }

    protected override bool OnCanExecute()
    { return true; }

    protected override void OnExecute()
    {
      using (var dialog = new SaveFileDialog())
      {
        dialog.AddExtension = true;
        dialog.AutoUpgradeEnabled = true;
        dialog.CheckPathExists = true;
        // With AddExtension on, ".xml" is appended when the typed name has no extension.
        dialog.DefaultExt = ".xml";
        dialog.Filter = "XML Files (*.xml)|*.xml";
        // A cancelled dialog returns before any entries are read, so nothing is fetched or
        // written.
        if (dialog.ShowDialog(owner) != DialogResult.OK)
          return;

        // The manager is queried with an empty source array, and the source restriction is left
        // entirely to Filter.
        var entries = service.GetAllEntries(new LogSource[0]).Filter(sources, tags);
        // An attachment is kept only if it has a location and the file exists at export time. Each
        // kept file is read whole into memory, and Base64 makes it about a third larger in the
        // document.
        var logs =
          from entry in entries
          select new { entry, tags = from tag in entry.Source.Tags select new XElement("Tag", new XAttribute("id", tag.Id), new XAttribute("name", tag.Name)) } into data
          select new { data.entry, data.tags, attachments = from attachment in data.entry.GetAttachments() where !string.IsNullOrEmpty(attachment.Location) && File.Exists(attachment.Location) select new XElement("Attachment", new XAttribute("name", attachment.Name), GetData(attachment.Location)) } into data
          select new XElement(
            "Entry",
            data.tags.ToArray(),
            new XElement("Date", data.entry.Date),
            new XElement("Thread", data.entry.Thread),
            new XElement("Level", data.entry.Level.Name),
            new XElement("Source", new XAttribute("code", data.entry.Source.Code), new XAttribute("name", data.entry.Source.Name)),
            new XElement("Content", new XCData(data.entry.Content)),
            data.attachments.ToArray()
          );

        // store to file
        var document = new XDocument(new XElement("Logs", logs.ToArray()));
        // An existing file at that path is replaced; the dialog's overwrite prompt is on by
        // default.
        document.Save(dialog.FileName);
      }
    }

    /// <summary>
    /// Returns the file's bytes as one unbroken Base64 line, e.g. three bytes become four
    /// characters.
    /// </summary>
    public string GetData(string location)
    { return Convert.ToBase64String(File.ReadAllBytes(location), Base64FormattingOptions.None); }
  }
}
