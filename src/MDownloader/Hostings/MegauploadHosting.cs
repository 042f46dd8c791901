using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using Draridex.Commons.Configuration;
using Draridex.Commons.Downloader.Captchas.User;
using Draridex.Commons.IoC;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using MDownloader.Hostings.Common;
using MDownloader.Hostings.Exceptions;

namespace MDownloader.Hostings
{
	/// <summary>
	/// megaupload.com: share links /?d=id, folder links /?f=id; a share link carries no name, so
	/// the name comes from the site's Content-Disposition. Before it serves data the site asks a
	/// captcha: GET /captcha gives its image, and its key in the X-Captcha header. The user answers
	/// it in the control the container holds under Constants.UserCaptchaRecognitionControl, which
	/// the main window puts there; one not answered in time is taken as a refused answer.
	/// </summary>
	public sealed class MegauploadHosting : SiteHosting
	{
		private static readonly TimeSpan CaptchaTimeout = TimeSpan.FromMinutes(2);

		private readonly IServiceContainer container;

		public MegauploadHosting(IConfigurationLookup lookup, IServiceContainer container)
			: base(ProviderInfo.Megaupload, "Megaupload", "megaupload.com", @"^/\?d=\w+$", @"^/\?f=\w+$", 2000000, lookup)
		{
			this.container = container;
		}

		protected override void Authorize(HttpWebRequest request, IRetrievable target, Proxy proxy)
		{
			string key;
			Image image;
			using (var response = Send(Create(new Uri(target.Link, "/captcha"), "GET", proxy), null, null))
			using (var data = new MemoryStream())
			{
				key = response.Headers[CaptchaKeyHeader];
				response.GetResponseStream().CopyTo(data);
				data.Position = 0;
				using (var png = Image.FromStream(data))
					image = new Bitmap(png);
			}
			var answer = Ask(new Captcha(image, target.Name, Name, CaptchaTimeout));
			if (answer == null)
				throw new BadPasscodeException();
			request.Headers[CaptchaKeyHeader] = key;
			request.Headers[CaptchaAnswerHeader] = answer;
		}

		/// <summary>
		/// Waits on the calling worker thread for the user's answer; null when the time ran out.
		/// </summary>
		private string Ask(Captcha captcha)
		{
			var control = container.GetComponent<IMultiCaptchaControl>(Constants.UserCaptchaRecognitionControl);
			var done = new ManualResetEvent(false);
			string answer = null;
			EventHandler<CompletedEventArgs> completed = (sender, e) =>
			{
				if (e.Captcha == captcha)
				{
					answer = e.Text;
					done.Set();
				}
			};
			EventHandler<TimedOutEventArgs> timedOut = (sender, e) =>
			{
				if (e.Captcha == captcha)
					done.Set();
			};
			control.Completed += completed;
			control.TimedOut += timedOut;
			try
			{
				control.AddCaptcha(captcha);
				done.WaitOne();
			}
			finally
			{
				control.Completed -= completed;
				control.TimedOut -= timedOut;
				control.RemoveCaptcha(captcha);
			}
			return answer;
		}
	}
}
