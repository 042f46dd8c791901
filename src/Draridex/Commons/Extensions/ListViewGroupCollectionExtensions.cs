using System;
using System.Linq;
using System.Windows.Forms;

namespace Draridex.Commons.Extensions
{
	public static class ListViewGroupCollectionExtensions
	{
		/// <summary>
		/// Inserts the group before the first group whose header sorts after its own, and returns
		/// it.
		/// </summary>
		public static ListViewGroup InsertSorted(this ListViewGroupCollection groups, ListViewGroup group)
		{
			var next = groups.Cast<ListViewGroup>().FirstOrDefault(x => string.Compare(x.Header, group.Header, StringComparison.CurrentCultureIgnoreCase) > 0);
			groups.Insert(next != null ? groups.IndexOf(next) : groups.Count, group);
			return group;
		}
	}
}
