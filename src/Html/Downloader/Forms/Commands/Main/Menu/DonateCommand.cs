/*
 * Always enabled, and running it asks the operating system shell to open a fixed web page, usually
 * in the default browser.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
	sealed class DonateCommand : CommandBase
	{
		public DonateCommand(Form owner)
			: base(owner)
		{
		}

		protected override bool OnCanExecute()
		{
			return true;
		}

		protected override void OnExecute()
		{
			Process.Start("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID");
		}
	}
}
