using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Tests.CommonsUi;
using Tests.Engine;
using Xunit;

namespace Tests.Modules
{
	[Collection("Default proxy")]
	public sealed class ReleaseDatabaseTests
	{
		private static readonly Guid ModuleId = new Guid("{8EAF0EF4-E53C-4622-AA74-65E1799F8CE0}");

		[Fact]
		public void SearchPagesToTheLimitThenMoreAndGroups()
		{
			Run(form =>
			{
				var list = Ui.Find<ListView>(form, "lvReleases");
				Search(form, "ORLYDB", "show", null, null);
				// The limit of 10 stops after two pages of five; More reads the rest.
				Assert.Equal(10, list.Items.Count);
				Assert.True(Ui.Find<Button>(form, "btnMore").Enabled);
				Ui.Call(form, "OnMore", null, EventArgs.Empty);
				// btnClose comes back enabled only when the More search has ended, so the test
				// waits for both conditions.
				Ui.WaitFor(() => list.Items.Count == 12 && Ui.Find<Button>(form, "btnClose").Enabled);
				Assert.Equal(12, list.Items.Count);
				Assert.False(Ui.Find<Button>(form, "btnMore").Enabled);

				// Results start grouped by category, and empty groups are ignored.
				Assert.Equal(new[] { "TV", "XVID" }, Groups(list));
				Click(form, "ctxReleasesGroupByGroup");
				Assert.Equal(new[] { "A", "B" }, Groups(list));
				Click(form, "ctxReleasesGroupByCategory");
				Assert.Equal(new[] { "TV", "XVID" }, Groups(list));
				// The menu's item unchecks on this click and the grouping goes with it.
				Click(form, "ctxReleasesGroupByCategory");
				Assert.Empty(Groups(list));
			});
		}

		[Fact]
		public void BothProvidersFilterByGroupAndDateAndAnEmptySearchFindsNothing()
		{
			Run(form =>
			{
				var list = Ui.Find<ListView>(form, "lvReleases");
				foreach (var provider in new[] { "ORLYDB", "SCENEDB" })
				{
					Search(form, provider, "show", "A", new DateTime(2009, 4, 7));
					// Group A with the date 2009-04-07 keeps the even episodes published on or
					// after that day: 12, 10 and 8. That is fewer than a page of five, so More
					// stays off.
					Assert.Equal(new[] { "Show.S01E12.HDTV-A", "Show.S01E10.HDTV-A", "Show.S01E08.HDTV-A" }, list.Items.Cast<ListViewItem>().Select(x => x.Text));
					// The date is parsed and reformatted, so the check does not depend on the
					// culture's display format. Episode 12 divides by 3, so its category is TV.
					Assert.Equal("12.04.2009 12:00 TV", string.Join(" ", DateTime.Parse(list.Items[0].SubItems[2].Text).ToString("dd.MM.yyyy HH:mm"), list.Items[0].SubItems[1].Text));
					Assert.False(Ui.Find<Button>(form, "btnMore").Enabled);

					Search(form, provider, "nothing", null, null);
					Assert.Empty(list.Items);
					Assert.False(Ui.Find<Button>(form, "btnMore").Enabled);
				}
			});
		}

		[Fact]
		public void BreakEndsASearchWaitingOnTheSiteAndKeepsTheList()
		{
			Run(form =>
			{
				Search(form, "ORLYDB", "show", null, null);
				Ui.Find<TextBox>(form, "tbQueryText").Text = "slow";
				Ui.Call(form, "OnSearch", null, EventArgs.Empty);
				// 500 ms lets the "slow" request start its 5 s wait before Break arrives.
				Thread.Sleep(500);
				Ui.Call(form, "OnBreak", null, EventArgs.Empty);
				Ui.WaitFor(() => Ui.Find<Button>(form, "btnClose").Enabled);
				// Break clears the worker field and leaves the 10 rows of the earlier search in
				// place.
				Assert.Null(RssHelpers.Of(form, "currentThread"));
				Assert.Equal(10, Ui.Find<ListView>(form, "lvReleases").Items.Count);
			});
		}

		[Fact]
		public void SearchForItOpensFilesTubeOnTheSelectedTitle()
		{
			Run(form =>
			{
				Search(form, "ORLYDB", "s01e12", null, null);
				Ui.Find<ListView>(form, "lvReleases").Items[0].Selected = true;
				ModuleHost.Click(form, "ctxReleases", "ctxReleasesSearch");
				var search = Application.OpenForms.Cast<Form>().Single(x => x.Owner == form);
				ModuleHost.Idle(search, "currentThread");
				// The title's dots and dash become spaces in the FilesTube query.
				Assert.Equal("Show S01E12 HDTV A", Ui.Find<TextBox>(search, "tbQueryText").Text);
				Assert.Equal("Results (1 of 1)", Ui.Find<GroupBox>(search, "gbResults").Text);
			});
		}

		/// <summary>
		/// The window as Tools > Release Database opens it, the query limit set to 10 on the
		/// options page first; FilesTube started for Search for it. Visual styles are on, as
		/// Program.Main turns them on (Mono's ListView lays out its groups only then).
		/// </summary>
		private static void Run(Action<Form> test)
		{
			var styles = typeof(Application).GetField("visual_styles_enabled", BindingFlags.Static | BindingFlags.NonPublic);
			using (var host = new EngineHost(Answer))
			{
				var manager = RssHelpers.Manager(host, ModuleId);
				host.Engine.RegisterModule(manager.GetInstance());
				host.Engine.RegisterModule(RssHelpers.Manager(host, new Guid("{0EF6CF33-87A0-47dd-AE9F-E0875DED6792}")).GetInstance());
				RssHelpers.Configure(host, manager, page => Ui.Find<TextBox>(page, "tbQueryLimit").Text = "10");
				var form = manager.Show(null);
				try
				{
					// Styles are turned on only while the test runs and off again in finally, so
					// later tests start without them.
					styles.SetValue(null, true);
					test(form);
				}
				finally
				{
					form.Close();
					styles.SetValue(null, false);
				}
			}
		}

		private static void Search(Form form, string provider, string text, string group, DateTime? published)
		{
			var providers = Ui.Find<ComboBox>(form, "cmbProvider");
			providers.SelectedIndex = providers.FindStringExact(provider);
			Ui.Find<TextBox>(form, "tbQueryText").Text = text;
			// An empty group text means no group filter.
			Ui.Find<ComboBox>(form, "cmbGroup").Text = group ?? string.Empty;
			var date = Ui.Find<DateTimePicker>(form, "dtpFilterPublished");
			// An unchecked picker means no date filter.
			date.Checked = published != null;
			if (published != null)
				date.Value = published.Value;
			Ui.Call(form, "OnSearch", null, EventArgs.Empty);
			// The first wait makes sure the search has started. Without it, btnClose could still
			// be enabled from before the search and end the second wait too early.
			Ui.WaitFor(() => Ui.Find<Button>(form, "btnBreak").Visible);
			Ui.WaitFor(() => Ui.Find<Button>(form, "btnClose").Enabled);
		}

		/// <summary>
		/// An error the command shows in a message box fails the test.
		/// </summary>
		private static void Click(Form form, string item)
		{
			Ui.Answer(((ToolStripMenuItem)RssHelpers.Of(form, item)).PerformClick, box => { throw new InvalidOperationException(Ui.MessageText(box)); });
		}

		private static string[] Groups(ListView list)
		{
			// Groups with no items are dropped, and headers are sorted, so the checks do not
			// depend on group order.
			return list.Groups.Cast<ListViewGroup>().Where(x => x.Items.Count > 0).Select(x => x.Header).OrderBy(x => x).ToArray();
		}

		/// <summary>
		/// orlydb.com and pre.scenedb.org over twelve releases Show.S01E01..12, newest first,
		/// five a page ("slow" answers after 5 s): episode N published 2009-04-N 12:00, group A when N is even, category TV when
		/// N divides by 3; a release matches when its title holds every word. The FilesTube API as in
		/// ModuleHost.
		/// </summary>
		private static void Answer(HttpListenerContext context)
		{
			var url = context.Request.Url;
			var scene = url.Host == "pre.scenedb.org";
			if (!scene && url.Host != "orlydb.com")
			{
				if (url.Host == "api.filestube.com")
					ModuleHost.Answer(context);
				else
					context.Response.StatusCode = 404;
				return;
			}
			// scenedb takes the query in "preq" and orlydb in "q". A missing query becomes empty,
			// which matches every release.
			var query = context.Request.QueryString[scene ? "preq" : "q"] ?? string.Empty;
			if (query == "slow")
				Thread.Sleep(5000);
			// scenedb gives the page as a query parameter and orlydb as the path, as in "/2/".
			var page = int.Parse(scene ? context.Request.QueryString["page"] : url.AbsolutePath.Trim('/'));
			// Splitting on '+' as well as on space handles queries encoded with + for spaces.
			var words = query.Split(new[] { ' ', '+' }, StringSplitOptions.RemoveEmptyEntries);
			var html = new StringBuilder(scene ? "<html><body><table>" : "<html><body><div id=\"releases\">");
			// Newest first, five a page. For example, page 2 of "show" skips 5 and gives episodes
			// 7 down to 3.
			foreach (var n in Enumerable.Range(1, 12).Reverse().Where(n => words.All(w => Title(n).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)).Skip(page * 5 - 5).Take(5))
			{
				var date = new DateTime(2009, 4, n, 12, 0, 0);
				var category = n % 3 == 0 ? "TV" : "XVID";
				// scenedb splits the title after 16 characters, for example "Show.S01E12.HDTV" and
				// "-A", so the reader must join the two parts back together.
				if (scene)
					html.AppendFormat(CultureInfo.InvariantCulture, "<tr><td>{0:dd-MM-yyyy HH:mm}</td><td><a href=\"#\">{1}</a></td><td>-</td><td>-</td><td>{2}<a href=\"#\">{3}</a></td></tr>", date, category, Title(n).Substring(0, 16), Title(n).Substring(16));
				else
					html.AppendFormat(CultureInfo.InvariantCulture, "<div><span class=\"timestamp\">{0:yyyy-MM-dd HH:mm:ss}</span><span class=\"section\"><a href=\"#\">{1}</a></span><span class=\"release\">{2}</span></div>", date, category, Title(n));
			}
			html.Append(scene ? "</table></body></html>" : "</div></body></html>");
			var body = Encoding.UTF8.GetBytes(html.ToString());
			context.Response.ContentType = "text/html";
			context.Response.OutputStream.Write(body, 0, body.Length);
		}

		private static string Title(int n)
		{
			// Episode 12 gives "Show.S01E12.HDTV-A"; odd episodes get group B.
			return string.Format("Show.S01E{0:00}.HDTV-{1}", n, n % 2 == 0 ? "A" : "B");
		}
	}
}
