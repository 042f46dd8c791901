using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Draridex.Commons.Extensions;
using MDownloader.Extensibility.Core.Helpers;
using Xunit;

namespace Tests.CommonsUi
{
	[Collection("CommonsUi")]
	public class ExtensionsTests : IDisposable
	{
		private readonly Form form = new Form();
		private readonly ListView list = new ListView { View = View.List };
		private readonly Button first = new Button(), second = new Button(), third = new Button();

		public ExtensionsTests()
		{
			list.Items.AddRange(new[] { "a", "b", "c" }.Select(x => new ListViewItem(x) { Tag = x }).ToArray());
			form.Controls.AddRange(new Control[] { list, first, second, third });
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		/// <summary>
		/// The scheduler page orders its rows by the saved ids and lets the user move them.
		/// </summary>
		[Fact]
		public void UpAndDownMoveTheSelectedRowWhereItCanGo()
		{
			// first moves the selected row up, second moves it down.
			list.BindUpAndDown(first, second);
			Assert.False(first.Enabled || second.Enabled);

			list.Items[0].Selected = true;
			// The top row cannot go up.
			Assert.False(first.Enabled);
			second.PerformClick();
			second.PerformClick();
			// "a" moved down twice ends last, stays selected, and down is disabled there.
			Assert.Equal(new[] { "b", "c", "a" }, list.GetAllValues<string>());
			Assert.Equal(new[] { "a" }, list.GetSelectedValues<string>());
			Assert.True(first.Enabled);
			Assert.False(second.Enabled);

			// Keys in the list come first in list order, keys absent from the items ("x") are
			// skipped, and the rest follow in their original order.
			Assert.Equal(new[] { "c", "a", "b", "d" }, new[] { "a", "b", "c", "d" }.OrderBy(x => x, new[] { "c", "x", "a" }));
		}

		[Fact]
		public void EditAndRemoveFollowTheSelection()
		{
			// The test's own handler removes the rows; the binding is checked only for Enabled.
			third.Click += (sender, e) => list.GetSelectedItems().ToList().ForEach(x => x.Remove());
			list.BindNewEditAndRemove(first, second, third);
			Assert.False(second.Enabled || third.Enabled);

			list.Items[0].Selected = true;
			list.Items[1].Selected = true;
			// Edit needs exactly one selected row; remove accepts one or more.
			Assert.False(second.Enabled);
			Assert.True(third.Enabled);

			third.PerformClick();
			Assert.Equal(new[] { "c" }, list.GetAllValues<string>());
			Assert.False(third.Enabled);
		}

		[Fact]
		public void TextChecksAcceptOnlyWhatPagesCanSave()
		{
			var box = new TextBox { Text = " 512 " };
			// Surrounding spaces are trimmed and both bounds are inclusive.
			Assert.True(box.IsNumberBetween(1, 512));
			Assert.False(box.IsNumberBetween(1, 511));
			Assert.Equal(512, box.GetNumber());
			box.Text = "12a";
			Assert.False(box.IsNumberBetween(1, 512));
			box.Text = "  ";
			// Whitespace alone counts as empty and is no valid URI.
			Assert.True(box.IsEmpty());
			Assert.False(box.IsValidUri());
			box.Text = "http://127.0.0.1/feed";
			Assert.True(box.IsValidUri());
		}

		[Fact]
		public void ExecuteAllReturnsWhenEveryItemIsDoneAndRunsAtMostTheLimit()
		{
			int running = 0, most = 0, done = 0;
			// Twelve items with a limit of three; each sleeps 20 ms, so three overlap, and done is
			// 12 only if ExecuteAll waits for all of them.
			Enumerable.Range(0, 12).ExecuteAll(3, x =>
			{
				int now = Interlocked.Increment(ref running);
				// form serves only as a shared lock for most.
				lock (form)
					most = Math.Max(most, now);
				Thread.Sleep(20);
				Interlocked.Decrement(ref running);
				Interlocked.Increment(ref done);
			});
			Assert.Equal(12, done);
			Assert.Equal(3, most);
		}
	}
}
