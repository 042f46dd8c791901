using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Engine.Common;
using MDownloader.Extensibility;
using MDownloader.Extensibility.Common;
using MDownloader.Extensibility.Components;
using Tests.CommonsUi;
using Tests.Engine;
using Xunit;
using static Tests.Modules.ModuleHost;

namespace Tests.Modules
{
	[Collection("Default proxy")]
	public sealed class LinksAdderTests : IDisposable
	{
		private readonly ModuleHost host = new ModuleHost();
		private readonly IModuleManager adder;

		public LinksAdderTests()
		{
			adder = host.Modules.GetModuleById(WellKnownModules.LinksAdderGuid);
		}

		public void Dispose()
		{
			host.Dispose();
		}

		[Fact]
		public void ModuleServiceLoadsTheModulesWithTheirFlagsIconsAndComponent()
		{
			var filesTube = host.Module("FilesTube Searcher");
			Assert.Equal("Links Adder", adder.Name);
			Assert.Contains(filesTube, host.Modules.GetConfigurableModules());
			// Links Adder is neither configurable nor a custom module, while FilesTube is
			// configurable.
			Assert.DoesNotContain(adder, host.Modules.GetConfigurableModules());
			Assert.DoesNotContain(adder, host.Modules.GetCustomModules());
			Assert.All(host.Modules.GetCustomModules(), x => Assert.NotNull(x.GetIcon(new Size(32, 32))));
			// The icon is returned at its own 16x16 size, not at the 32x32 size requested.
			Assert.Equal(new Size(16, 16), filesTube.GetIcon(new Size(32, 32)).Size);

			var searcher = host.Host.Container.GetComponent<ISearchForItComponent>(WellKnownComponents.SearchForItGuid);
			searcher.SearchForIt(null, "open film");
			// Search for it opens the FilesTube window, found here by its form name.
			var form = Application.OpenForms.Cast<Form>().Single(x => x.Name == "FilesTubeForm");
			Ui.WaitFor(() => Get<ListView>(form, "lvResults").Items.Count > 0);
			Idle(form, "currentThread");
			Assert.Equal(new[] { "Open.Film.avi" }, Get<ListView>(form, "lvResults").Items.Cast<ListViewItem>().Select(x => x.Text));
		}

		[Fact]
		public void PastedLinksAreClassifiedRecognizedQueuedAndRemoved()
		{
			var form = adder.Show(null);
			Get<TextBox>(form, "tbLinkPasteArea").Text = "see http://rapidshare.com/files/1/a.rar and\nhttp://rapidshare.com/files/2/gone.rar http://example.org/x.html";
			Get<Button>(form, "btnManualFind").PerformClick();
			var final = Get<ListView>(form, "lvFinal");
			// Three addresses are pasted, but only the two rapidshare links reach the final list.
			Assert.Equal(2, final.Items.Count);

			Get<Button>(form, "btnRecognize").PerformClick();
			Idle(form, "current");
			// The items are sorted because recognition may finish in any order. The removed link
			// stays unchecked under its full URL, and the working one is checked under its file
			// name.
			Assert.Equal(new[] { "Removed:http://rapidshare.com/files/2/gone.rar:False", "Working:a.rar:True" },
				final.Items.Cast<ListViewItem>().Select(x => x.Group.Name + ":" + x.Text + ":" + x.Checked).OrderBy(x => x));

			// Only the checked item is queued, and it stays Stopped. Queuing removes it from the
			// list, which leaves the removed link behind.
			Get<Button>(form, "btnQueueAll").PerformClick();
			var queued = host.Host.Downloads.Single();
			Assert.Equal("a.rar", queued.Name);
			Assert.Equal(DownloadStatus.Stopped, queued.Status);
			Assert.Single(final.Items);

			final.Items[0].Selected = true;
			Click(form, "ctxFinal", "ctxFinalRemove");
			Assert.Empty(final.Items);
		}

		[Fact]
		public void BreakStopsRecognitionAndTheWindowClosesOnlyAfterIt()
		{
			var form = adder.Show(null);
			Get<TextBox>(form, "tbLinkPasteArea").Text = "http://rapidshare.com/files/5/slow.rar";
			Get<Button>(form, "btnManualFind").PerformClick();
			Get<Button>(form, "btnRecognize").PerformClick();
			// Closing is refused while recognition runs, so the window stays open.
			form.Close();
			Assert.True(form.Visible);

			Get<Button>(form, "btnBreak").PerformClick();
			Idle(form, "current");
			// A link whose recognition was broken off ends in the Unknown group.
			Assert.Equal("Unknown", Get<ListView>(form, "lvFinal").Items[0].Group.Name);
			form.Close();
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void LinksOfAPageAreFoundAndMovedToTheFinalList()
		{
			var form = adder.Show(null);
			// Index 1 is the page tab, where links are read from a web page.
			Get<TabControl>(form, "tcMethods").SelectedIndex = 1;
			Get<TextBox>(form, "tbPageLink").Text = "http://links.example.org/page.html";
			Get<Button>(form, "btnAnalyzePage").PerformClick();
			Idle(form, "current");
			var found = Get<ListView>(form, "lvFound");
			Assert.Equal(new[] { "http://rapidshare.com/files/31/a.rar", "http://rapidshare.com/files/32/b.rar" },
				found.Items.Cast<ListViewItem>().Select(x => x.Text).OrderBy(x => x));

			Get<Button>(form, "btnFoundMoveSelected").PerformClick();
			Assert.Empty(found.Items);
			Assert.Equal(2, Get<ListView>(form, "lvFinal").Items.Count);
		}

		[Fact]
		public void QuickPasteQueuesTheRecognizedLinksAndStartsThem()
		{
			((WellKnownModules.ILinksAdder)adder).QuickParseAndQueue("get http://rapidshare.com/files/3/c.rar http://rapidshare.com/files/4/gone.rar");
			// Quick paste queues and starts only the recognized link. The gone link is never
			// queued.
			EngineHost.Until(() => host.Host.Downloads.Any(x => x.Status == DownloadStatus.Finished));
			Assert.Equal("c.rar", host.Host.Downloads.Single().Name);
		}
	}
}
