using System.Drawing;
using System.Windows.Forms;

namespace Draridex.Commons.Aspects.WinForms.TaskbarIcon {

	/// <summary>
	/// Provides the icon from the first existing windows form. 
	/// It throws an exception if the application has no form. 
	/// </summary>
	public sealed class MainFormIconProvider : IIconProvider {

		public Icon Provide() {
			// Index 0 is the first form still open; with no open form this indexer throws instead
			// of returning null.
			Form form = Application.OpenForms[0];
			return form.Icon;
		}
	}
}
