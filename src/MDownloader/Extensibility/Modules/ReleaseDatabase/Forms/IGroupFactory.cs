/*
 * Declares one method that creates a list-view group for an item within a given group collection.
 */
using System.Windows.Forms;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms
{
	internal interface IGroupFactory
	{
		void CreateGroupFor(ListViewGroupCollection groups, ListViewItem item);
	}
}
