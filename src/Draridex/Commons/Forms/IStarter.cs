using System.Windows.Forms;

namespace Draridex.Commons.Forms
{
	/// <summary>
	/// Opens a dialog; Open returns true when the user confirmed it.
	/// </summary>
	public interface IStarter
	{
		bool Open(IWin32Window owner);
	}
}
