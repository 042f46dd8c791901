using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;

namespace Draridex.Commons.Forms
{
	/// <summary>
	/// A list view painted through a double buffer, so frequent updates do not flicker.
	/// </summary>
	public class FlickerlessListView : ListView
	{
		public FlickerlessListView()
		{
			DoubleBuffered = true;
		}

		/// <summary>
		/// Hands commands the Tags of the selected rows as an object array, in selection order.
		/// </summary>
		public class Selector : IDataSelector
		{
			private readonly ListView view;

			internal Selector(ListView view)
			{
				this.view = view;
			}

			public object SelectData()
			{
				return view.GetSelectedItems().Select(item => item.Tag).ToArray();
			}
		}
	}
}
