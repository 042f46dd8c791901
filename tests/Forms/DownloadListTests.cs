/*
 * Exercises the main window's download list end to end. Each test builds a Downloads fixture, adds
 * hosting links, drives the list's context menu, toolbar and dialogs, and then checks both the
 * engine's entries and the list rows. In each row, subitem 1 holds the position, subitem 2 the
 * name and subitem 3 the status. Until waits for a state, because the rows can lag the entries; in
 * the removal steps, for example, the entries are already empty before the rows are.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using Html.Downloader.Engine.Configuring;
using MDownloader.Engine.Common;
using Tests.CommonsUi;
using Xunit;
using static Tests.Forms.Downloads;

namespace Tests.Forms
{
	/// <summary>
	/// Tests in one xUnit collection run one at a time, and these need that because they share the
	/// clipboard and the application's open forms.
	/// </summary>
	[Collection("Forms")]
	public class DownloadListTests
	{
		private const string RapidshareLink = "http://rapidshare.com/files/20/a.bin";

		[Fact]
		public void AddLinksQueuesTheRecognizedLinksAndQuickPasteStartsTheClipboardsLinks()
		{
			using (var d = new Downloads())
			{
				// Only the hosting link yields an entry, not the example.org page, so Single gets
				// the one a.bin item; it is added but not started.
				var added = d.Add("see " + RapidshareLink + " and http://example.org/x.html").Single();
				Assert.Equal(new[] { "a.bin", "Stopped" }, new[] { added.Name, added.Status.ToString() });
				Assert.Equal("a.bin", d.List.Items[0].SubItems[2].Text);

				// With a row selected, as the engine adds the items from its worker.
				d.Select(added);
				// Quick Paste reads the clipboard's links and starts them: a.bin stays Stopped, so
				// two finished entries mean that b.bin and e.bin both ran to the end.
				Clipboard.SetText("get http://uploading.com/files/30/b.bin/ and http://rapidshare.com/files/5/e.bin", TextDataFormat.Text);
				d.Window.Item("tsbQuickPaste").PerformClick();
				Until(() => d.List.Items.Count == 3 && d.Entries.Count(x => x.IsFinished()) == 2);
				var done = d.Entries.Single(x => x.Name == "b.bin");
				Assert.Equal(Data("http://uploading.com/files/30/b.bin/"), File.ReadAllBytes(done.Destination));
				Until(() => d.List.Items.Cast<ListViewItem>().Any(x => x.SubItems[2].Text == "b.bin" && x.SubItems[3].Text == "Finished"));
			}
		}

		[Fact]
		public void SelectedItemShowsDestinationProvidersAndProgressMapAndDetailsShowItsSources()
		{
			using (var d = new Downloads())
			{
				// The two links to a.bin on different sites become one entry with two sources,
				// hence Single and the "Rapidshare; Uploading" provider label.
				var entry = d.Add(RapidshareLink, "http://uploading.com/files/20/a.bin/").Single();
				d.Select(entry);
				var form = d.Window.Form;
				Assert.Equal("Rapidshare; Uploading", Ui.Find<Label>(form, "lblAvailableProvidersValue").Text);
				// Before the start every block of the progress map is false; after the download
				// every block is true.
				Assert.All(Field<bool[]>(Ui.Find<Control>(form, "ucProgress"), "map"), Assert.False);

				d.Click("ctxDownloadStart");
				Until(() => d.List.Items[0].SubItems[3].Text == "Finished");
				// Selecting nothing and then the entry again shows the panel for the finished
				// entry.
				d.Select();
				d.Select(d.Entry(entry.Id));
				Assert.Equal(d.Entry(entry.Id).Destination, Ui.Find<Label>(form, "lblDestinationValue").Text);
				Assert.All(Field<bool[]>(Ui.Find<Control>(form, "ucProgress"), "map"), Assert.True);
				d.Open();
				Assert.True(d.Item("ctxDownloadOpen").Enabled && d.Item("ctxDownloadOpenFolder").Enabled);

				string[] details = null;
				d.Click("ctxDownloadDetails", box =>
				{
					var sources = Ui.Find<ListView>(box, "lvSources");
					details = new[] { Ui.Find<TextBox>(box, "tbName").Text, Ui.Find<TextBox>(box, "tbStatus").Text }
						.Concat(sources.Items.Cast<ListViewItem>().Select(x => x.SubItems[1].Text)).ToArray();
					// Each command is tried on the first source. The menu is shown and closed
					// first so that opening it has set its items' Enabled for that selection. The
					// click must then change the source's status both in the dialog and in the
					// engine.
					foreach (var (command, status) in new[] { ("ctxSourcesDisable", "Disabled"), ("ctxSourcesEnable", "Working") })
					{
						sources.Items[0].Selected = true;
						sources.ContextMenuStrip.Show(sources, System.Drawing.Point.Empty);
						sources.ContextMenuStrip.Close();
						Assert.True(Field<ToolStripMenuItem>(box, command).Enabled, command);
						Field<ToolStripMenuItem>(box, command).PerformClick();
						Until(() => sources.Items[0].SubItems[3].Text == status);
						Assert.Equal(status, d.Entry(entry.Id).Resources[0].Status.ToString());
					}
					box.Close();
				});
				// The name, the status, then each source's provider in list order.
				Assert.Equal(new[] { "a.bin", "Finished", "Rapidshare", "Uploading" }, details);
			}
		}

		[Fact]
		public void ItemsArePrioritisedMergedCopiedRenamedAndRemovedWithTheirSources()
		{
			using (var d = new Downloads())
			{
				// The first two links join one entry with two sources, and the third forms a
				// second a.bin entry; Resources.Length tells the two apart.
				var added = d.Add("http://rapidshare.com/files/10/a.bin", "http://uploading.com/files/10/a.bin/", "http://rapidshare.com/files/12/a.bin");
				var first = added.Single(x => x.Resources.Length == 2);
				var second = added.Single(x => x.Resources.Length == 1);
				d.Select(first);
				Assert.Equal(new[] { "High", "Normal", "Low" }, d.Submenu("ctxDownloadPriority"));
				d.Click("High");
				Assert.Equal(DownloadPriority.High, d.Entry(first.Id).Priority);

				// The candidate picked from the selected entry's submenu merges into the selected one.
				d.Select(first);
				// The merge submenu lists the other a.bin entry with its size, and picking it
				// leaves one row with three sources.
				Assert.Equal(new[] { "a.bin (0.01 MB)" }, d.Submenu("ctxDownloadMerge"));
				d.Click("a.bin (0.01 MB)");
				Until(() => d.List.Items.Count == 1);
				Assert.Equal(3, d.Entry(first.Id).Resources.Length);

				d.Select(d.Entry(first.Id));
				Until(() => ((DownloadEntry)d.List.Items[0].Tag).Resources.Length == 3);
				// The submenu lists All, then a separator read as an empty text, then one item per
				// provider with its link count.
				Assert.Equal(new[] { "All (3)", "", "Rapidshare (2)", "Uploading (1)" }, d.Submenu("ctxDownloadCopyLink"));
				d.Click("Uploading (1)");
				Assert.Equal("http://uploading.com/files/10/a.bin/", Clipboard.GetText());
				Assert.Equal(3, d.Submenu("ctxDownloadOpenLinkInBrowser").Length);

				var removing = d.Submenu("ctxDownloadRemoveSource");
				// Item 1 is the third link, so once the confirmation is answered Yes, the two
				// links with id 10 remain.
				Assert.Equal("Rapidshare - a.bin - http://rapidshare.com/files/12/a.bin", removing[1]);
				d.Click(removing[1], Window.Yes);
				Assert.Equal(new[] { "http://rapidshare.com/files/10/a.bin", "http://uploading.com/files/10/a.bin/" },
					d.Entry(first.Id).Resources.Select(x => x.Location.ToString()));

				d.Click("ctxDownloadRename", box =>
				{
					Ui.Find<TextBox>(box, "tbName").Text = "c.bin";
					Ui.Find<Button>(box, "btnOK").PerformClick();
				});
				Assert.Equal("c.bin", d.Entry(first.Id).Name);
				Until(() => d.List.Items[0].SubItems[2].Text == "c.bin");

				string logs = null;
				d.Click("ctxDownloadShowLogs", box => { logs = box.Text; box.Close(); });
				// The log window's title ends with the entry's new name.
				Assert.EndsWith(" - c.bin", logs);

				// Counts every top-level item of the menu, separators included.
				Assert.Equal(21, d.List.ContextMenuStrip.Items.Count);
				d.Click("ctxDownloadRemove", Window.Yes);
				Assert.Empty(d.Entries);
				Until(() => d.List.Items.Count == 0);
			}
		}

		[Fact]
		public void AfterARestartTheListKeepsItsOrderAndAnItemThatWasDownloadingIsStopped()
		{
			using (var d = new Downloads { Delay = 100 })
			{
				// Waiting below for p's first bytes makes p a running download when Restart comes.
				var p = d.Add("http://rapidshare.com/files/100/p.bin").Single();
				var q = d.Add("http://uploading.com/files/10/q.bin/").Single();
				// The engine's order becomes q, p, and after the restart the list must show them
				// as positions 1 and 2.
				d.Window.Engine.Downloads.SetOrder(new[] { q, p });
				var service = d.Window.Container.GetService<IConfigurationService<Configuration>>();
				var configuration = service.GetConfiguration();
				// With resuming at startup turned off, p comes back Stopped rather than running
				// again.
				configuration.General.ResumeDownloadingAtStartup = false;
				service.Persist(configuration);
				d.Select(d.Entry(p.Id));
				d.Click("ctxDownloadStart");
				Until(() => d.Entry(p.Id).Progress.Value.GetBytes() > 0);

				d.Restart();
				d.Delay = 0;
				Until(() => d.List.Items.Count == 2);
				Assert.Equal(new[] { "1:q.bin:Stopped", "2:p.bin:Stopped" },
					d.List.Items.Cast<ListViewItem>().Select(x => x.SubItems[1].Text + ":" + x.SubItems[2].Text + ":" + x.SubItems[3].Text));
				d.Select(d.Entry(p.Id));
				d.Click("ctxDownloadStart");
				Until(() => d.Entry(p.Id).IsFinished());
				// After the restart p is started by hand and its file must equal Data for its
				// link.
				Assert.Equal(Data("http://rapidshare.com/files/100/p.bin"), File.ReadAllBytes(d.Entry(p.Id).Destination));
			}
		}

		[Fact]
		public void StoppedOutputIsSavedAsRelocatedClearedAndFinishedItemsRemoved()
		{
			var elsewhere = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
			using (var d = new Downloads { Delay = 40 })
			{
				const string link = "http://rapidshare.com/files/200/r.bin";
				var entry = d.Add(link).Single();
				d.Select(entry);
				d.Click("ctxDownloadStart");
				// Stopping past 40000 bytes leaves a partial output, and Save As must copy exactly
				// the first done bytes of Data.
				Until(() => d.Entry(entry.Id).Progress.Value.GetBytes() > 40000 && d.List.Items[0].SubItems[3].Text == "Downloading");
				d.Select(d.Entry(entry.Id));
				d.Click("ctxDownloadStop");
				Until(() => d.List.Items[0].SubItems[3].Text == "Stopped");
				d.Select(d.Entry(entry.Id));
				var done = (int)d.Entry(entry.Id).Progress.Value.GetBytes().Value;

				var copy = Path.Combine(elsewhere, "copy.bin");
				d.Click("ctxDownloadOutputSaveAs", box => Ui.ChooseFile(box, copy));
				Assert.Equal(Data(link).Take(done), File.ReadAllBytes(copy));

				d.Click("ctxDownloadOutputRelocateTo", box =>
				{
					// The folder dialog's owner field takes the path directly, then its OK button
					// is pressed.
					Field<FolderBrowserDialog>(box, "owner").SelectedPath = elsewhere;
					box.Controls.OfType<Button>().Single(x => x.Text == "OK").PerformClick();
				});
				// Clearing progress resets the byte count to 0, so the next start writes the whole
				// file into the relocated folder.
				d.Click("ctxDownloadOutputClearProgress", Window.Yes);
				Assert.Equal(0, d.Entry(entry.Id).Progress.Value.GetBytes());

				d.Delay = 0;
				d.Click("ctxDownloadStart");
				Until(() => d.List.Items[0].SubItems[3].Text == "Finished");
				Assert.Equal(Path.Combine(elsewhere, "r.bin"), d.Entry(entry.Id).Destination);
				Assert.Equal(Data(link), File.ReadAllBytes(Path.Combine(elsewhere, "r.bin")));

				// The finished entries leave the engine at once, while the rows go later.
				d.Click("ctxDownloadRemoveAllFinished");
				Assert.Empty(d.Entries);
				Until(() => d.List.Items.Count == 0);
			}
			Directory.Delete(elsewhere, true);
		}

		[Fact]
		public void ItemsAreReorderedByDraggingAndStartedAndStoppedOneByOneAndAll()
		{
			using (var d = new Downloads { Delay = 100 })
			{
				var p = d.Add("http://rapidshare.com/files/100/p.bin").Single();
				var q = d.Add("http://uploading.com/files/100/q.bin/").Single();
				var rows = d.List.Items;
				// The drop point is 40 pixels right and 2 down inside the first row, turned to
				// screen coordinates as DragEventArgs takes them; dropping the second row there
				// puts q first.
				var drop = d.List.PointToScreen(new System.Drawing.Point(rows[0].Bounds.X + 40, rows[0].Bounds.Y + 2));
				Ui.Call(d.List, "OnDragDrop", new DragEventArgs(new DataObject(new[] { rows[1] }), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
				Assert.Equal(new[] { q.Id, p.Id }, d.Entries.Select(x => x.Id));
				Assert.Equal(new[] { "1:q.bin", "2:p.bin" }, rows.Cast<ListViewItem>().Select(x => x.SubItems[1].Text + ":" + x.SubItems[2].Text));

				Until(() => d.Window.Item("tsbStartAll").Enabled);
				// Ui.Answer clicks Start All and answers its confirmation with Yes; afterwards
				// every entry can be stopped.
				Ui.Answer(d.Window.Item("tsbStartAll").PerformClick, Window.Yes);
				Assert.All(d.Entries, x => Assert.True(x.CanBeStopped()));
				Until(() => d.Entry(p.Id).Progress.Value.GetBytes() > 0 && rows[1].SubItems[3].Text == "Downloading");
				d.Select(d.Entry(p.Id));
				d.Click("ctxDownloadStop");
				// After the reorder rows[1] is p, and stopping p alone leaves q stoppable.
				Until(() => rows[1].SubItems[3].Text == "Stopped");
				Assert.True(d.Entry(q.Id).CanBeStopped());

				d.Click("ctxDownloadStopAll", Window.Yes);
				// Each Stop All and Start All goes through a confirmation answered Yes.
				Until(() => d.Entries.All(x => x.Status == DownloadStatus.Stopped));
				d.Click("ctxDownloadStartAll", Window.Yes);
				Assert.All(d.Entries, x => Assert.True(x.CanBeStopped()));
				Until(() => d.Window.Item("tsbStopAll").Enabled);
				Ui.Answer(d.Window.Item("tsbStopAll").PerformClick, Window.Yes);
				Until(() => d.Entries.All(x => x.Status == DownloadStatus.Stopped) && rows[1].SubItems[3].Text == "Stopped");

				d.Delay = 0;
				d.Select(d.Entry(p.Id));
				d.Click("ctxDownloadStart");
				Until(() => d.Entry(p.Id).IsFinished());
				// Starting p alone leaves q stopped.
				Assert.Equal(DownloadStatus.Stopped, d.Entry(q.Id).Status);
			}
		}
	}
}
