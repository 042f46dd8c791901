using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Engine.Common;
using Tests.CommonsUi;
using Xunit;
using static Tests.Forms.Downloads;

namespace Tests.Forms
{
	[Collection("Forms")]
	public class DownloadListTests
	{
		private const string A = "http://rapidshare.com/files/20/a.bin";

		[Fact]
		public void AddLinksQueuesTheRecognizedLinksAndQuickPasteStartsTheClipboardsLinks()
		{
			using (var d = new Downloads())
			{
				var added = d.Add("see " + A + " and http://example.org/x.html").Single();
				Assert.Equal(new[] { "a.bin", "Stopped" }, new[] { added.Name, added.Status.ToString() });
				Assert.Equal("a.bin", d.List.Items[0].SubItems[2].Text);

				Clipboard.SetText("get http://uploading.com/files/30/b.bin/", TextDataFormat.Text);
				d.Window.Item("tsbQuickPaste").PerformClick();
				Until(() => d.Entries.Any(x => x.Name == "b.bin" && x.IsFinished()));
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
				var entry = d.Add(A, "http://uploading.com/files/20/a.bin/").Single();
				d.Select(entry);
				var form = d.Window.Form;
				Assert.Equal("Rapidshare; Uploading", Ui.Find<Label>(form, "lblAvailableProvidersValue").Text);
				Assert.All(Field<bool[]>(Ui.Find<Control>(form, "ucProgress"), "map"), Assert.False);

				d.Click("ctxDownloadStart");
				Until(() => d.List.Items[0].SubItems[3].Text == "Finished");
				d.Select();
				d.Select(d.Entry(entry.Id));
				Assert.Equal(d.Entry(entry.Id).Destination, Ui.Find<Label>(form, "lblDestinationValue").Text);
				Assert.All(Field<bool[]>(Ui.Find<Control>(form, "ucProgress"), "map"), Assert.True);
				d.Open();
				Assert.True(d.Item("ctxDownloadOpen").Enabled && d.Item("ctxDownloadOpenFolder").Enabled);

				string[] details = null;
				d.Click("ctxDownloadDetails", box =>
				{
					details = new[] { Ui.Find<TextBox>(box, "tbName").Text, Ui.Find<TextBox>(box, "tbStatus").Text }
						.Concat(Ui.Find<ListView>(box, "lvSources").Items.Cast<ListViewItem>().Select(x => x.SubItems[1].Text)).ToArray();
					box.Close();
				});
				Assert.Equal(new[] { "a.bin", "Finished", "Rapidshare", "Uploading" }, details);
			}
		}

		[Fact]
		public void ItemsArePrioritisedMergedCopiedRenamedAndRemovedWithTheirSources()
		{
			using (var d = new Downloads())
			{
				var added = d.Add("http://rapidshare.com/files/10/a.bin", "http://uploading.com/files/10/a.bin/", "http://rapidshare.com/files/12/a.bin");
				var first = added.Single(x => x.Resources.Length == 2);
				var second = added.Single(x => x.Resources.Length == 1);
				d.Select(first);
				Assert.Equal(new[] { "High", "Normal", "Low" }, d.Submenu("ctxDownloadPriority"));
				d.Click("High");
				Assert.Equal(DownloadPriority.High, d.Entry(first.Id).Priority);

				d.Select(second);
				Assert.Equal(new[] { "a.bin (0.01 MB)" }, d.Submenu("ctxDownloadMerge"));
				d.Click("a.bin (0.01 MB)");
				Until(() => d.List.Items.Count == 1);
				Assert.Equal(3, d.Entry(first.Id).Resources.Length);

				d.Select(d.Entry(first.Id));
				Until(() => ((DownloadEntry)d.List.Items[0].Tag).Resources.Length == 3);
				Assert.Equal(new[] { "All (3)", "", "Rapidshare (2)", "Uploading (1)" }, d.Submenu("ctxDownloadCopyLink"));
				d.Click("Uploading (1)");
				Assert.Equal("http://uploading.com/files/10/a.bin/", Clipboard.GetText());
				Assert.Equal(3, d.Submenu("ctxDownloadOpenLinkInBrowser").Length);

				var removing = d.Submenu("ctxDownloadRemoveSource");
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
				Assert.EndsWith(" - c.bin", logs);

				Assert.Equal(21, d.List.ContextMenuStrip.Items.Count);
				d.Click("ctxDownloadRemove", Window.Yes);
				Assert.Empty(d.Entries);
				Until(() => d.List.Items.Count == 0);
			}
		}
	}
}
