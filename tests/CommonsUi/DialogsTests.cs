using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Diagnostics;
using Draridex.Commons.Extensions;
using Draridex.Commons.Forms.About;
using Draridex.Commons.Forms.Feedback;
using Xunit;

namespace Tests.CommonsUi
{
	[Collection("CommonsUi")]
	public class DialogsTests
	{
		private sealed class Info : IApplicationInfoService
		{
			public string GetName() { return "Downloader"; }
			public Version GetVersion() { return new Version(1, 2, 3); }
			public string GetHomepageLink() { return "http://127.0.0.1/home"; }
			public bool IsAnotherInstanceRun() { return false; }
		}

		private sealed class About : AboutBoxStarterBase
		{
			public About() : base(new Info()) { }
			/// <summary>
			/// The test checks this is asked for at 48 by 48.
			/// </summary>
			protected override Image GetImage(int width, int height) { return new Bitmap(width, height); }
		}

		private sealed class Reports : IFeedbackService
		{
			public readonly List<Draridex.Commons.Diagnostics.Feedback> Sent = new List<Draridex.Commons.Diagnostics.Feedback>();
			/// <summary>
			/// Locked because Report may run off the UI thread while the test polls Sent.
			/// </summary>
			public void Report(Draridex.Commons.Diagnostics.Feedback feedback) { lock (Sent) Sent.Add(feedback); }
		}

		private sealed class Feedback : FeedbackStarterBase
		{
			public Feedback(IFeedbackService service) : base(service) { }
			protected override FeedbackDescription BuildDescription()
			{
				var description = new FeedbackDescription();
				description.AddCategory("Bug", new[] { "Alpha", "Beta" });
				// A category with no choices leaves cbChoice disabled.
				description.AddCategory("Enhancement", new string[0]);
				return description;
			}
		}

		[Fact]
		public void AboutBoxShowsImageNameVersionAndHomepage()
		{
			bool confirmed = false;
			// Open is modal; Ui.Answer handles the dialog once it shows, and Open returns true
			// after OK.
			Ui.Answer(() => confirmed = new About().Open(null), about =>
			{
				Assert.Equal(new Size(48, 48), Ui.Find<PictureBox>(about, "pbImage").Image.Size);
				Assert.Equal("Downloader", Ui.Find<Label>(about, "lblName").Text);
				Assert.Contains("1.2.3", Ui.Find<Label>(about, "lblVersion").Text);
				Assert.Equal("http://127.0.0.1/home", Ui.Find<LinkLabel>(about, "llHomepage").Text);
				Ui.Find<Button>(about, "btnOK").PerformClick();
			});
			Assert.True(confirmed);
		}

		[Fact]
		public void FeedbackFormOffersCategoriesAndReportsTheChosenOne()
		{
			var reports = new Reports();
			Ui.Answer(() => new Feedback(reports).Open(null), form =>
			{
				var category = Ui.Find<ComboBox>(form, "cbCategory");
				var choice = Ui.Find<ComboBox>(form, "cbChoice");
				Assert.Equal(new[] { "Bug", "Enhancement" }, category.Items.Cast<string>());
				category.SelectedIndex = 1;
				Assert.False(choice.Enabled);
				category.SelectedIndex = 0;
				Assert.Equal(new[] { "Alpha", "Beta" }, choice.Items.Cast<string>());
				choice.SelectedIndex = 1;
				Ui.Find<TextBox>(form, "tbContent").Text = "crash";
				Ui.Find<Button>(form, "btnSubmit").PerformClick();
			});
			// The report is sent after the form closes, so the test polls for it.
			Ui.WaitFor(() => reports.Sent.Count > 0);

			var sent = reports.Sent.Single();
			Assert.Equal("Bug", sent.Category.Name);
			// Content is the chosen choice, a newline, then the typed text.
			Assert.Equal("Beta" + Environment.NewLine + "crash", sent.Content);
		}

		[Fact]
		public void TrayIconHidesTheMinimisedWindowAndRunsTheBalloonAction()
		{
			using (var form = new Form { Text = "Main" })
			using (var icon = new NotifyIcon())
			{
				form.Show();
				// After Bind, minimising the form hides it, and ShowApplication restores it to
				// Normal.
				icon.Bind(form);
				Ui.Minimise(form);
				Assert.False(form.Visible);

				icon.ShowApplication();
				Assert.True(form.Visible);
				Assert.Equal(FormWindowState.Normal, form.WindowState);

				int runs = 0;
				// The balloon action runs once even when the balloon is clicked twice.
				icon.ShowMessage("A newer version is available", TimeSpan.FromSeconds(1), () => runs++);
				Ui.Call(icon, "OnBalloonTipClicked", EventArgs.Empty);
				Ui.Call(icon, "OnBalloonTipClicked", EventArgs.Empty);
				Assert.Equal(1, runs);
			}
		}
	}
}
