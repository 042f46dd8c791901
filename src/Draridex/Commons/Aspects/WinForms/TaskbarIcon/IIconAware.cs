using System.Drawing;
using System.Windows.Forms;

namespace Draridex.Commons.Aspects.WinForms.TaskbarIcon {

	/// <summary>
	/// Contains hook to enable icon for <see cref="Form"/>.
	/// </summary>
	public interface IIconAware {

		/// <summary>
		/// Enables windows form, which Icon property value corresponds
		/// parameter <paramref name="icon"/>
		/// </summary>
		void EnableIcon(Icon icon);
	}
}
