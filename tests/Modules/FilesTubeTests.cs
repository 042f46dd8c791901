using System;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Common;
using Tests.CommonsUi;
using Xunit;
using static Tests.Modules.ModuleHost;

namespace Tests.Modules
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel, so these do not clash over the shared
	/// default proxy.
	/// </summary>
	[Collection("Default proxy")]
	public sealed class FilesTubeTests : IDisposable
	{
		private readonly ModuleHost host = new ModuleHost();
		private readonly IModuleManager module;

		public FilesTubeTests()
		{
			module = host.Module("FilesTube Searcher");
		}

		public void Dispose()
		{
			host.Dispose();
		}

		private Form Search(string phrase)
		{
			var form = module.Show(null);
			Get<TextBox>(form, "tbQueryText").Text = phrase;
			Ui.Find<Button>(form, "btnSearch").PerformClick();
			// The search runs on a worker thread; the rows are read only after Idle returns for
			// that field.
			Idle(form, "currentThread");
			return form;
		}

		private static string[] Rows(Form form, int column)
		{
			return Get<ListView>(form, "lvResults").Items.Cast<ListViewItem>().Select(x => x.SubItems[column].Text).ToArray();
		}

		[Fact]
		public void OptionsAreSavedInTheSectionAndSearchPagesUpToTheLimitThenMore()
		{
			var section = host.Configure(module, page =>
			{
				Get<RadioButton>(page, "rbAuthenticationAccount").Checked = true;
				// The spaces around the key are dropped when it is saved, as the section check
				// below shows.
				Get<TextBox>(page, "tbAuthenticationKey").Text = " good ";
				Get<TextBox>(page, "tbQueryLimit").Text = "10";
				Get<RadioButton>(page, "rbCacheDisabled").Checked = true;
			});
			Assert.Equal("PrivateKey good 10 False", string.Join(" ", Get<object>(section, "AuthenticationMethod"),
				Get<string>(section, "PrivateAuthenticationKey"), Get<int>(section, "QueryLimit"), Get<bool>(Get<object>(section, "CacheSettings"), "IsEnabled")));

			var form = Search("movie");
			Assert.Equal(12, Rows(form, 0).Length);
			// The limit is 10, yet 12 of the 14 results come in. More then loads the last two and
			// is disabled, because nothing is left.
			Assert.Equal("Results (12 of 14)", Get<GroupBox>(form, "gbResults").Text);
			Get<Button>(form, "btnMore").PerformClick();
			Idle(form, "currentThread");
			Assert.Equal(14, Rows(form, 0).Length);
			Assert.False(Get<Button>(form, "btnMore").Enabled);
		}

		[Fact]
		public void AnalysedEntriesShowTheirFilesOrRemovedAndSelectedFilesAreQueued()
		{
			var form = Search("open");
			Assert.Equal(new[] { "Open.Film.avi", "Open.Song.mp3", "Open.Gone.zip" }, Rows(form, 0));
			var results = Get<ListView>(form, "lvResults");
			foreach (ListViewItem item in results.Items)
				item.Selected = true;
			Click(form, "ctxResults", "ctxResultsAnalyze");
			// Analysis runs in the background, so the test waits until every row has its final
			// status. DoEvents then handles the UI updates still pending.
			Ui.WaitFor(() => Rows(form, 3).All(x => x == "Files" || x == "Removed"));
			Application.DoEvents();
			Assert.Equal(new[] { "Files", "Removed", "Removed" }, Rows(form, 3));
			Assert.Equal(new[] { "1", "0", "0" }, Rows(form, 5));
			Assert.Equal("http://forum.example.org/o1.html", Get<object>(results.Items[0].Tag, "Source").ToString());

			// With only the first result selected, lvFiles lists that entry's files.
			results.SelectedItems.Clear();
			results.Items[0].Selected = true;
			var files = Get<ListView>(form, "lvFiles");
			Assert.Equal("Open.Film.avi", files.Items.Cast<ListViewItem>().Single().Text);
			files.Items[0].Selected = true;
			Click(form, "ctxFiles", "ctxFilesQueue");
			var queued = host.Host.Downloads.Single();
			Assert.Equal("Open.Film.avi", queued.Name);
			Assert.Contains("FilesTube", queued.Origin);
		}

		[Fact]
		public void AnInvalidKeyFailsVerificationAndSearchShowsTheServiceMessage()
		{
			string verified = null, searched = null;
			host.Configure(module, page =>
			{
				Get<RadioButton>(page, "rbAuthenticationAccount").Checked = true;
				Get<TextBox>(page, "tbAuthenticationKey").Text = "bad";
				// The click opens a modal box. Answer records its text and closes it, which would
				// otherwise block the test.
				Ui.Answer(() => Get<Button>(page, "btnAuthenticationVerifyKey").PerformClick(), box => { verified = Ui.MessageText(box); box.Close(); });
			});
			Assert.Equal("The key is invalid.", verified);

			Form form = null;
			// The error box comes from the worker's search, so the wait stays inside Answer until
			// the box has been read.
			Ui.Answer(() => { form = Search("movie"); Ui.WaitFor(() => searched != null); }, box => { searched = Ui.MessageText(box); box.Close(); });
			Assert.Equal("Invalid API key: bad", searched);
			Assert.Empty(Rows(form, 0));
		}
	}
}
