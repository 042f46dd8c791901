using System.Drawing;

namespace Draridex.Commons.Aspects.WinForms.TaskbarIcon {

	/// <summary>
	/// Provides icon by the TaskbarIcon rules.
	/// </summary>
	public interface IIconProvider {

		/// <summary>
		/// Provides the icon.
		/// </summary>
		/// <returns>The icon.</returns>
		Icon Provide();
	}
}
