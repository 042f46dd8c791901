using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Extensions.Binders.ContextMenuStripElement;
using Draridex.Commons.Forms;

namespace Draridex.Commons.Extensions
{
	public static class ListViewExtensions
	{
		/// <summary>
		/// Returns a copy, so callers may remove the items while walking it.
		/// </summary>
		public static ListViewItem[] GetSelectedItems(this ListView view)
		{
			return view.SelectedItems.Cast<ListViewItem>().ToArray();
		}

		public static T[] GetSelectedValues<T>(this ListView view)
		{
			return view.GetSelectedItems().Select(item => (T)item.Tag).ToArray();
		}

		/// <summary>
		/// Returns a copy, so callers may remove the items while walking it.
		/// </summary>
		public static ListViewItem[] GetAllItems(this ListView view)
		{
			return view.Items.Cast<ListViewItem>().ToArray();
		}

		public static T[] GetAllValues<T>(this ListView view)
		{
			return view.GetAllItems().Select(item => (T)item.Tag).ToArray();
		}

		public static FlickerlessListView.Selector ToSelector(this ListView view)
		{
			return new FlickerlessListView.Selector(view);
		}

		/// <summary>
		/// Makes the column take the width the other columns leave, whenever the view is resized or
		/// another column changes width.
		/// </summary>
		public static void Spring(this ListView view, ColumnHeader column)
		{
			Action resize = () =>
			{
				int others = view.Columns.Cast<ColumnHeader>().Where(x => x != column).Sum(x => x.Width);
				column.Width = Math.Max(0, view.ClientSize.Width - others);
			};

			view.Resize += (sender, e) => resize();
			view.ColumnWidthChanged += (sender, e) =>
			{
				if (e.ColumnIndex != column.Index)
					resize();
			};
			resize();
		}

		/// <summary>
		/// Activating a row (double-click or Enter) clicks the menu item, when its command can run
		/// on the current selection.
		/// </summary>
		public static void BindDefaultAction(this ListView view, ToolStripMenuItem item)
		{
			view.ItemActivate += (sender, e) =>
			{
				// The menu's binder sets the enabled state from the selection, as opening it does.
				var binder = item.Owner != null ? item.Owner.Tag as OpeningBinder : null;
				if (binder != null)
					binder.Refresh();

				if (item.Enabled)
					item.PerformClick();
			};
		}

		/// <summary>
		/// Keeps the edit button enabled for exactly one selected row and the remove button for any
		/// selection; the buttons' own Click handlers do the work.
		/// </summary>
		public static void BindNewEditAndRemove(this ListView view, Button add, Button edit, Button remove)
		{
			EventHandler refresh = (sender, e) =>
			{
				if (edit != null)
					edit.Enabled = view.SelectedItems.Count == 1;
				remove.Enabled = view.SelectedItems.Count > 0;
			};

			view.SelectedIndexChanged += refresh;
			// Attached after the callers' handlers, so the state follows rows added or removed.
			add.Click += refresh;
			remove.Click += refresh;
			refresh(view, EventArgs.Empty);
		}

		/// <summary>
		/// Moves the selected row one place up or down; each button is enabled only when its move
		/// is possible.
		/// </summary>
		public static void BindUpAndDown(this ListView view, Button up, Button down)
		{
			EventHandler refresh = (sender, e) =>
			{
				var item = view.SelectedItems.Count == 1 ? view.SelectedItems[0] : null;
				up.Enabled = item != null && item.Index > 0;
				down.Enabled = item != null && item.Index < view.Items.Count - 1;
			};

			Action<int> move = offset =>
			{
				var item = view.SelectedItems[0];
				int index = item.Index + offset;
				view.Items.Remove(item);
				view.Items.Insert(index, item);
				item.Selected = true;
				item.Focused = true;
				item.EnsureVisible();
				refresh(view, EventArgs.Empty);
			};

			view.SelectedIndexChanged += refresh;
			up.Click += (sender, e) => move(-1);
			down.Click += (sender, e) => move(1);
			refresh(view, EventArgs.Empty);
		}

		/// <summary>
		/// Lets the user drag the selected rows onto another row to move them there; the callback
		/// gets the moved rows.
		/// </summary>
		public static void BindReorderer(this ListView view, Action<ListViewItem[]> reordered)
		{
			view.AllowDrop = true;
			view.ItemDrag += (sender, e) => view.DoDragDrop(view.GetSelectedItems(), DragDropEffects.Move);
			view.DragOver += (sender, e) =>
			{
				e.Effect = e.Data.GetDataPresent(typeof(ListViewItem[])) ? DragDropEffects.Move : DragDropEffects.None;
			};
			view.DragDrop += (sender, e) =>
			{
				var items = (ListViewItem[])e.Data.GetData(typeof(ListViewItem[]));
				Point point = view.PointToClient(new Point(e.X, e.Y));
				ListViewItem target = view.GetItemAt(point.X, point.Y);
				if (items == null || items.Length == 0 || target == null || items.Contains(target))
					return;

				// Rows dragged downwards land after the target, rows dragged upwards before it.
				bool after = items[0].Index < target.Index;
				foreach (var item in items)
					view.Items.Remove(item);

				int index = target.Index + (after ? 1 : 0);
				foreach (var item in items)
					view.Items.Insert(index++, item);

				reordered(items);
			};
		}
	}
}
