/*
 * Supplies the about box picture: the running executable's associated icon, scaled to the size the
 * base class requests.
 */
using System.Drawing;
using System.Windows.Forms;
using MDownloader.Extensibility;
using Draridex.Commons.Diagnostics;
using Draridex.Commons.Forms.About;

namespace Html.Downloader.Forms
{
	public sealed class AboutBoxStarter : AboutBoxStarterBase
	{
		public AboutBoxStarter(IApplicationInfoService service)
			: base(service)
		{
		}

		protected override Image GetImage(int width, int height)
		{
			return LoadIcon(width, height);
		}

		private static Image LoadIcon(int width, int height)
		{
			Bitmap icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath).ToBitmap();
			// Stretches to exactly width by height, regardless of the icon's own aspect ratio.
			Bitmap resizedIcon = new Bitmap(icon, new Size(width, height));

			return resizedIcon;
		}
	}
}
