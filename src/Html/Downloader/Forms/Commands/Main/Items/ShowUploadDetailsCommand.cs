/*
 * Opens a modal details window for a single selected upload, passing it the engine and hosting
 * services it needs.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Items
{
	sealed class ShowUploadDetailsCommand : CommandBase<UploadEntry>
	{
		readonly IEngineService engine;
		readonly IHostingsService hostings;

		public ShowUploadDetailsCommand(Form owner, IEngineService engine, IHostingsService hostings)
			: base(owner)
		{
			this.engine = engine;
			this.hostings = hostings;
		}

		protected override bool OnCanExecute(UploadEntry[] context)
		{
			return context.Length == 1;
		}

		protected override void OnExecute(UploadEntry[] context)
		{
			// The using block disposes the form once ShowDialog returns, since a form shown
			// modally is not disposed when it closes.
			using (UploadDetailsForm form = new UploadDetailsForm(this.engine, this.hostings, context[0]))
			{
				form.ShowDialog(this.owner);
			}
		}
	}
}
