/*
 * Takes plain text from the clipboard and hands it to the links-adder module, found by its
 * well-known id, to be parsed and queued quickly.
 */
using System.Windows.Forms;
using Html.Downloader.Engine;
using MDownloader.Extensibility;
using static MDownloader.Extensibility.WellKnownModules;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms.Commands.Main.Menu
{
	sealed class QuickPasteCommand : CommandBase
	{
		IEngineService engine;

		public QuickPasteCommand(Form owner, IEngineService engine)
			: base(owner)
		{
			this.engine = engine;
		}

		protected override bool OnCanExecute()
		{
			return true;
		}

		protected override void OnExecute()
		{
			// When the clipboard holds no text the command does nothing, so no module lookup
			// happens.
			if (!Clipboard.ContainsText(TextDataFormat.Text)) return;

			IModuleService modules = engine.GetService<IModuleService>();
			ILinksAdder adder = (ILinksAdder)modules.GetModuleById(WellKnownModules.LinksAdderGuid);

			string links = Clipboard.GetText(TextDataFormat.Text);
			adder.QuickParseAndQueue(links);
		}
	}
}
