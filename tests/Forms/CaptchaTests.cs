using System.IO;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Downloader.Captchas.User;
using Draridex.Commons.Logging;
using MDownloader.Engine.Common;
using Xunit;
using static Tests.Forms.Downloads;

namespace Tests.Forms
{
	/// <summary>
	/// A megaupload download asks its captcha in the main window's captchas area.
	/// </summary>
	[Collection("Forms")]
	public class CaptchaTests
	{
		/// <summary>
		/// The d value of the link selects the content Data returns for it.
		/// </summary>
		private const string MegauploadLink = "http://www.megaupload.com/?d=20";

		[Fact]
		public void AnsweredCaptchaLetsTheDownloadFinish()
		{
			using (var d = new Downloads())
			{
				var entry = Start(d);
				// The pane names the provider and the file the captcha is for.
				Assert.Equal("Megaupload asks for mega-20.bin:", Field<Label>(Pane(d), "lblRequestor").Text);
				Assert.Equal("1 captcha(s) waiting.", Field<Label>(Pane(d), "lblWaiting").Text);
				Answer(d, Code);
				Until(() => d.Entry(entry.Id).IsFinished());
				Assert.Equal(Data(MegauploadLink), File.ReadAllBytes(d.Entry(entry.Id).Destination));
				Assert.Equal("No captcha is waiting.", Field<Label>(Pane(d), "lblWaiting").Text);
			}
		}

		[Fact]
		public void RefusedAnswerIsLoggedAndTheNextTryAsksAgain()
		{
			using (var d = new Downloads())
			{
				var entry = Start(d);
				// A wrong answer must be refused and logged, and the download must not finish.
				Answer(d, "WRONG");
				var logs = d.Window.Container.GetService<ILoggingManager>();
				Until(() => logs.GetAllEntries().Any(x => x.Content == "Provider 'Megaupload' has not accepted passcode."));
				Assert.False(d.Entry(entry.Id).IsFinished());
				// The next try shows a new captcha image. Answering before it appears would not
				// reach the new request.
				Until(() => Field<PictureBox>(Pane(d), "pbCaptcha").Image != null);
				Answer(d, Code);
				Until(() => d.Entry(entry.Id).IsFinished());
			}
		}

		private static CaptchaRecognitionControl Pane(Downloads d)
		{
			return d.Window.Get<CaptchaRecognitionControl>("ucCaptcha");
		}

		private static DownloadEntry Start(Downloads d)
		{
			var entry = d.Add(MegauploadLink).Single();
			d.Select(entry);
			d.Click("ctxDownloadStart");
			// Returns only once a captcha image is shown, so callers can answer at once.
			Until(() => Field<PictureBox>(Pane(d), "pbCaptcha").Image != null);
			return entry;
		}

		private static void Answer(Downloads d, string text)
		{
			Field<TextBox>(Pane(d), "tbAnswer").Text = text;
			Field<Button>(Pane(d), "btnOk").PerformClick();
		}
	}
}
