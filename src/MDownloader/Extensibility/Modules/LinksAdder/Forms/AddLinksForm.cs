/*
 * Collects candidate download links, lets the user pick which ones to keep, has the module
 * recognize them, and queues the checked recognized ones. Pasted or clipboard text goes through
 * module.FindLinksInText straight into lvFinal. A page address instead goes through
 * module.FindLinksAtPage into lvFound, grouped by provider, and the user moves checked rows from
 * there into lvFinal. In lvFinal, Recognize replaces each row's ClassifiedLink tag with the
 * returned info and regroups the row by status, and Queue hands checked RecognizedLink rows to the
 * module and removes them. The IAsynchronous callbacks keep the running thread in current, which
 * blocks closing and is the target of Break, and after each content change the button states are
 * recomputed.
 */
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System;
using Draridex.Commons.Extensions;
using Draridex.Commons.Forms;
using Draridex.Commons.Aspects.WinForms.Asynchronousity;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using MDownloader.Extensibility.Modules.LinksAdder.Engine;
using MDownloader.Extensibility.Modules.LinksAdder.Forms.Commands;

namespace MDownloader.Extensibility.Modules.LinksAdder.Forms
{
	/// <summary>
	/// Form for managing new links.
	/// </summary>
	class AddLinksForm : Form, IExceptionHandler, IAsynchronous
	{
		/// <summary>
		/// Supplies link finding, recognition and queueing, and is also handed to QueueCommand for
		/// the context menu.
		/// </summary>
		private readonly LinksAdderModule module;
		/// <summary>
		/// Receives the clipboard messages that WndProc forwards to it.
		/// </summary>
		private readonly ClipboardMonitor monitor;
		/// <summary>
		/// Set by OnTick and cleared in OnComplete; while it is non-null, OnClosing refuses to
		/// close and OnBreak aborts it.
		/// </summary>
		private Thread current;

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="AddLinksForm" />
		/// class.
		/// </summary>
		public AddLinksForm(LinksAdderModule module)
		{
			{
				this.module = module;
				monitor = new ClipboardMonitor(this);

				// Initialize components.
				InitializeComponent();

				// Binding context menu strips.
				ctxFound.Bind(lvFound.ToSelector(), ctxFoundRemove, new RemoveCommand(this, lvFound));
				// All three final-list commands share the same selector over lvFinal; the hidden
				// Recognize menu item gets no binding.
				ctxFinal.Bind(lvFinal.ToSelector(), ctxFinalQueue, new QueueCommand(this, lvFinal, this.module));
				ctxFinal.Bind(lvFinal.ToSelector(), ctxFinalOpenInBrowser, new OpenInBrowserCommand(this, lvFinal));
				ctxFinal.Bind(lvFinal.ToSelector(), ctxFinalRemove, new RemoveCommand(this, lvFinal));

				// Set spring columns.
				lvFound.Spring(chFoundLink);
				lvFinal.Spring(chLinksName);

				// Initialize final links container groups
				lvFinal.Groups.Add(LinkStatus.Unknown.ToString(), "Not tested");
				lvFinal.Groups.Add(LinkStatus.Working.ToString(), "Working");
				lvFinal.Groups.Add(LinkStatus.Removed.ToString(), "Missing");

				// Set up comparer
				lvFinal.ListViewItemSorter = new LinkInfoComparer();
			}
		}
		#endregion

		#region Form events overriding
		/// <summary>
		/// Raises the <see cref="E:CLosing" /> event.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Closing is cancelled for as long as a background operation is recorded, so the user
			// has to wait for it or press Break first.
			e.Cancel = !(current == null);
			base.OnClosing(e);
		}

		/// <summary>
		/// Overrides Windows message handling.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// New data copied to the clipboard.
				case ClipboardMonitor.DrawClipboardMessage:
					// The clipboard text is taken before the message is passed on to the monitor,
					// and base.WndProc still runs for every message.
					this.OnClipboardData();
					this.monitor.OnDrawClipboardMessage(m);
					break;

				// Win32 change clipboard chain message.
				case ClipboardMonitor.ChangeClipboardChainMessage:
					this.monitor.OnChangeClipboardChainMessage(m);
					break;
			}

			base.WndProc(ref m);
		}
		#endregion

		#region Main handlers
		/// <summary>
		/// Called when some new data appears in the clipboard.
		/// </summary>
		[ExceptionHandled]
		private void OnClipboardData()
		{
			try
			{
				// When ActiveForm is null, no form of this application has focus, so only text
				// copied while the user works elsewhere is collected; copies made inside the
				// application are ignored.
				if (Form.ActiveForm != null)
					return;

				string clipboardContent = Clipboard.GetText(TextDataFormat.UnicodeText);

				// Empty or non-text clipboard content adds nothing; otherwise the text is appended
				// with no separator, and its TextChanged event enables the Find button.
				if (string.IsNullOrEmpty(clipboardContent))
					return;

				tbLinkPasteArea.AppendText(clipboardContent);
			}
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when the user clicks on the 'Queue' button.
		/// </summary>
		[ExceptionHandled]
		private void OnQueueRequest(object sender, EventArgs e)
		{
			try
			{
				// The query is lazy and is enumerated twice below, both times before any row is
				// removed, so both passes see the same rows.
				var links =
					lvFinal
						.GetAllItems()
						.Where(item => item.Checked && item.Tag is RecognizedLink)
						.Select(item => new { Link = (RecognizedLink)item.Tag, Item = item });

				module.Queue(links.Select(x => x.Link).ToArray(), false);

				// A snapshot is taken before removal, so that removing rows does not change the
				// list being enumerated; the rows go only after Queue returns, so a throwing Queue
				// leaves them all in place.
				foreach (ListViewItem item in links.Reverse().Select(x => x.Item).ToArray())
					item.Remove();
			}
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when the user clicks on the 'Close' button.
		/// </summary>
		[ExceptionHandled]
		private void OnCancel(object sender, EventArgs e)
		{
			try { Close(); }
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when the text in the manual link add section is changed.
		/// </summary>
		[ExceptionHandled]
		private void OnManualLinksAreaChanged(object sender, EventArgs e)
		{
			// Find links is usable only while the paste area holds at least one character.
			try { btnManualFind.Enabled = tbLinkPasteArea.TextLength > 0; }
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when the user checks or unchecks one of the links in the final links container.
		/// </summary>
		[ExceptionHandled]
		private void OnFinalLinkChecked(object sender, ItemCheckedEventArgs e)
		{
			try { OnFinalLinksContentChanged(); }
			catch
			{ throw; }
		}

		/// <summary>
		/// Refreshes buttons state related to the final links container.
		/// </summary>
		private void OnFinalLinksContentChanged()
		{
			// Those we have classified and may send for recognition.
			var canQueue =
				lvFinal
					.GetAllItems()
					.Where(item => item.Tag is ClassifiedLink);

			// Those we have recognized and want to queue.
			var wantToQueue =
				lvFinal
					.GetAllItems()
					.Where(item => item.Checked && item.Tag is RecognizedLink);

			// Recognize depends on any row still holding a ClassifiedLink, checked or not; Queue
			// depends on a checked RecognizedLink.
			btnRecognize.Enabled = canQueue.Any();
			btnQueueAll.Enabled = wantToQueue.Any();
		}

		/// <summary>
		/// Refreshes buttons state related to found links container.
		/// </summary>
		private void OnFoundLinksContentChanged()
		{
			// Those links in found links container that are checked.
			var itemsToAdd =
				lvFound
					.Items
					.OfType<ListViewItem>()
					.Where(item => item.Checked);

			// Move selected is enabled while at least one found row is checked.
			btnFoundMoveSelected.Enabled = itemsToAdd.Any();
		}

		/// <summary>
		/// Called when user clicks on the 'Find links' button.
		/// </summary>
		[ExceptionHandled]
		private void OnFindManuallyEnteredLinks(object sender, EventArgs e)
		{
			try
			{
				// Manual text skips the found stage; AddLinksToRecognizingStage drops repeated
				// links and any whose Location string already appears among lvFinal's values.
				ClassifiedLink[] links = module.FindLinksInText(tbLinkPasteArea.Text);

				AddLinksToRecognizingStage(links);
			}
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when user clicks on the 'Analyze page' button.
		/// </summary>
		[ExceptionHandled]
		private void OnAnalyzePage(object sender, EventArgs e)
		{
			// The page address is read here from the text box and then handed to the overload
			// marked Asynchronous.
			try { OnAnalyzePage(tbPageLink.Text); }
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when user clicks on the 'Analyze page' button.
		/// </summary>
		[Asynchronous(AsynchronousMode.InjectComponent, "Analyzing page...")]
		[ExceptionHandled]
		private void OnAnalyzePage(string pageLink)
		{
			{
				ClassifiedLink[] links;

				try
				{
					links = module.FindLinksAtPage(pageLink);
					// Results go to the completion handler, which fills lvFound, clears the status
					// text and re-enables the form.
					OnAnalyzePageComplete(links);
				}
				catch
				{ throw; }
			}
		}

		/// <summary>
		/// Called when <see cref="OnAnalyzePage" /> method completes.
		/// </summary>
		[MethodSynchronizer]
		private void OnAnalyzePageComplete(ClassifiedLink[] links)
		{
			try
			{
				AddLinksToFoundStage(links);

				lblStatus.ResetText();
				// Re-enables the whole form, not only the controls that SetState turns off.
				Enabled = true;
			}
			catch
			{ throw; }
		}

		/// <summary>
		/// Method for appending new links to recognizing stage.
		/// </summary>
		private void AddLinksToRecognizingStage(ClassifiedLink[] links)
		{
			// Items currently available in final links container.
			ILinkInfo[] current =
				lvFinal
				.GetAllValues<ILinkInfo>();

			// New items.
			var items =
				links
				.Distinct()
				.Where(link => !current.Any(x => x.Location == link.Location.ToString()))
				.Select(link => BuildItem(link));

			// Adding to final links container.
			lvFinal.Items.AddRange(items.ToArray());

			// Some components should be refreshed.
			OnFinalLinksContentChanged();
		}

		/// <summary>
		/// Method for getting a list view group for specified link.
		/// </summary>
		private ListViewGroup GetOrCreateGroupFor(ClassifiedLink link)
		{
			// Try to find a group in list view for passed link.
			var selector =
				lvFound
					.Groups
					.Cast<ListViewGroup>()
					.Where(g => link.Provider.Id.Equals(g.Tag));

			// If found, return it.
			if (selector.Any())
				return selector.First();

			// Otherwise create a new one, add it to list view and return it.
			ListViewGroup group = new ListViewGroup(link.Provider.Name)
			{
				Tag = link.Provider.Id
			};

			// Found-list groups are keyed by provider Id in Tag, so each provider gets one group,
			// created on first use and reused afterwards.
			lvFound.Groups.Add(group);

			return group;
		}

		/// <summary>
		/// Method for appending new links to found stage.
		/// </summary>
		private void AddLinksToFoundStage(ClassifiedLink[] links)
		{
			// Nothing is deduplicated here, so analyzing the same page twice lists its links
			// twice; repeats are filtered only when rows move to lvFinal.
			foreach (ClassifiedLink item in links)
			{
				string location = item.Location.ToString();

				var listItem = new ListViewItem(new string[] { location })
				{
					// Rows start checked, so Move selected takes every found link unless the user
					// unchecks some.
					Tag = item,
					Checked = true,
					Group = GetOrCreateGroupFor(item)
				};

				lvFound.Items.Add(listItem);
			}

			// Some components should be refreshed.
			OnFoundLinksContentChanged();
		}

		/// <summary>
		/// Called when user clicks on the 'Recognize' button.
		/// </summary>
		[ExceptionHandled]
		private void OnRecognizeAvailableLinks(object sender, EventArgs e)
		{
			// Every row of lvFinal is passed on, and the overload does the filtering; it casts
			// each Tag to ILinkInfo, so every row must carry one.
			try { OnRecognizeAvailableLinks(lvFinal.Items.OfType<ListViewItem>().ToArray()); }
			catch { throw; }
		}

		/// <summary>
		/// Called when user clicks on the 'Recognize' button.
		/// </summary>
		[Asynchronous(AsynchronousMode.InjectComponent, "Querying servers...")]
		[ExceptionHandled]
		private void OnRecognizeAvailableLinks(ListViewItem[] items)
		{
			{
				// Selecting all classified items entered in final links container
				// which are not yet known to be working.
				var classifiedLinksItems =
					items
						.Select(item => new { item, info = (ILinkInfo)item.Tag })
						.Where(e => e.info.Status != LinkStatus.Working && e.info is ClassifiedLink)
						.Select(e => new { Item = e.item, Link = (ClassifiedLink)e.item.Tag });

				// Sending dispatch queries.
				try
				{
					// Only rows that are not Working and still hold a ClassifiedLink are sent;
					// returned infos are matched back to rows by Id, rows with no match stay
					// unchanged, and a row matched twice would make ToDictionary throw.
					ILinkInfo[] infoLinks =
						module
						.Recognize(
							classifiedLinksItems
							.Select(x => x.Link)
							.ToArray()
						);

					// Join classified
					var classified =
						from item in classifiedLinksItems
						join element in infoLinks on item.Link.Id equals element.Id
						select new { Item = item.Item, Link = element };

					// Updating the content...
					OnRecognizeAvailableLinksComplete(classified.ToDictionary(x => x.Item, x => x.Link));
				}
				catch
				{ throw; }
			}
		}

		/// <summary>
		/// Called when <see cref="OnRecognizeAvailableLinks" /> method completes.
		/// </summary>
		[MethodSynchronizer, ExceptionHandled]
		private void OnRecognizeAvailableLinksComplete(IDictionary<ListViewItem, ILinkInfo> updated)
		{
			{
				try
				{
					// Setting a row's Checked in UpdateItem raises ItemChecked, which recomputes
					// the buttons for each row that changes.
					foreach (KeyValuePair<ListViewItem, ILinkInfo> item in updated)
						UpdateItem(item.Value, item.Key);

					// Sorting comes after all updates because the comparer reads the new names
					// from the tags.
					lvFinal.Sort();
					OnFinalLinksContentChanged();
				}
				catch
				{ throw; }
			}
		}

		/// <summary>
		/// Builds a new list item.
		/// </summary>
		private ListViewItem BuildItem(ILinkInfo info)
		{
			string name = info.Name;
			// Size is shown as its plain ToString form, with no unit conversion.
			string size = info.Size.ToString();
			string provider = info.Provider;
			// Picks the status group by key; a new row for a ClassifiedLink lands in whatever
			// group its Status names, usually Not tested.
			ListViewGroup group = lvFinal.Groups[info.Status.ToString()];

			return new ListViewItem(new string[] { name, size, provider })
			{
				Tag = info,
				Group = group
			};
		}

		/// <summary>
		/// Updates specified list item in regard of the LinkInfo object.
		/// </summary>
		private void UpdateItem(ILinkInfo info, ListViewItem item)
		{
			string name = info.Name;
			string size = info.Size.ToString();
			ListViewGroup group = lvFinal.Groups[info.Status.ToString()];

			// Only the name and size columns are rewritten; the provider column keeps the text it
			// was given in BuildItem.
			item.SubItems[0].Text = name;
			item.SubItems[1].Text = size;
			item.Tag = info;
			// Replacing the Tag moves the row from the ClassifiedLink check to the RecognizedLink
			// check in OnFinalLinksContentChanged; Working rows are then checked, and the rest
			// keep their check state.
			item.Group = group;

			// Check these which are working
			if (info.Status == LinkStatus.Working)
				item.Checked = true;
		}

		/// <summary>
		/// Called when user clicks on the 'Move selected' button.
		/// </summary>
		[ExceptionHandled]
		private void OnAddSelectedLinks(object sender, EventArgs e)
		{
			try
			{
				// Selecting links and items.
				var items =
					lvFound
						.GetAllItems()
						.Where(item => item.Checked)
						.Select(item => new { Item = item, Link = item.Tag as ClassifiedLink });

				// Redraw of the found list is suspended while rows move, and the finally block
				// resumes it even when adding throws.
				lvFound.BeginUpdate();

				// The rows are moved into lvFinal first and only then removed from lvFound, using
				// a snapshot taken before removal.
				try
				{
					// Adding selected links.
					AddLinksToRecognizingStage(items.Select(x => x.Link).ToArray());

					// Removing added links from found links container.
					foreach (var x in items.ToArray())
						x.Item.Remove();
				}
				finally
				{
					lvFound.EndUpdate();
				}

				// Some components should be refreshed.
				OnFoundLinksContentChanged();
			}
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when user changes manually entered link text.
		/// </summary>
		[ExceptionHandled]
		private void OnPageLinkChanged(object sender, EventArgs e)
		{
			try
			{
				// Only an absolute address with the http scheme enables Analyze; https and
				// relative text keep the button disabled.
				bool isValid =
							   Uri.TryCreate(tbPageLink.Text, UriKind.Absolute, out Uri link) &&
							   link.Scheme == Uri.UriSchemeHttp;

				btnAnalyzePage.Enabled = isValid;
			}
			catch
			{ throw; }
		}

		/// <summary>
		/// Called when user clicks the 'Break' button.
		/// </summary>
		[ExceptionHandled]
		private void OnBreak(object sender, EventArgs e)
		{
			// Aborts the thread recorded by OnTick; Break is visible only between OnStart and
			// OnComplete.
			try { current.Abort(); }
			catch
			{ throw; }
		}
		#endregion

		#region IExceptionHandler Members
		/// <summary>
		/// Handles passed exception.
		/// </summary>
		[MethodSynchronizer]
		void IExceptionHandler.Handle(Exception ex)
		{
			{
				// Puts the form back into its idle state before showing the error, with the form's
				// title as the caption.
				lblStatus.ResetText();
				Enabled = true;

				MessageBox.Show(
					this, ex.Message, Text,
					MessageBoxButtons.OK, MessageBoxIcon.Error
				);
			}
		}
		#endregion

		#region IAsynchronous Members
		/// <summary>
		/// Initializes asynchronous state.
		/// </summary>
		[MethodSynchronizer]
		void IAsynchronous.OnStart(string message)
		{
			{
				// The status label and Break stay active while SetState(false) disables the
				// inputs, so the user can still stop the operation.
				lblStatus.Text = message;
				btnBreak.Visible = true;
				SetState(false);
			}
		}

		/// <summary>
		/// De-initializes asynchronous state.
		/// </summary>
		[MethodSynchronizer]
		void IAsynchronous.OnComplete()
		{
			{
				lblStatus.ResetText();
				btnBreak.Visible = false;
				SetState(true);
				// Clearing current allows closing again; the buttons are then recomputed, because
				// SetState(true) enabled Recognize and Queue whatever lvFinal holds.
				current = null;

				OnFinalLinksContentChanged();
			}
		}

		/// <summary>
		/// Toggles the tab pages, the final list and the bottom buttons, but not Break, lvFound
		/// directly, or the status label.
		/// </summary>
		void SetState(bool state)
		{
			tcMethods.Enabled = state;
			lvFinal.Enabled = state;
			btnRecognize.Enabled = state;
			btnQueueAll.Enabled = state;
			btnClose.Enabled = state;
		}

		void IAsynchronous.OnTick(Thread thread)
		{
			// Stores the thread that runs the current background operation, for OnClosing and
			// OnBreak.
			current = thread;
		}
		#endregion

		#region LinkInfoComparer implementation
		/// <summary>
		/// Comparer of LinkInfo objects.
		/// </summary>
		private sealed class LinkInfoComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				// Both items must carry an ILinkInfo Tag; string.Compare puts null names first.
				var a = (ILinkInfo)((ListViewItem)x).Tag;
				var b = (ILinkInfo)((ListViewItem)y).Tag;

				return string.Compare(a.Name, b.Name);
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Owns the two context menus created with it and is disposed in Dispose.
		/// </summary>
		private IContainer components;
		private TextBox tbLinkPasteArea;
		private Button btnQueueAll;
		private FlickerlessListView lvFinal;
		private Button btnRecognize;
		private TextBox tbPageLink;
		private Label lblStatus;
		private Button btnManualFind;
		private Button btnAnalyzePage;
		private Button btnFoundMoveSelected;
		private FlickerlessListView lvFound;
		private ContextMenuStrip ctxFound;
		private ContextMenuStrip ctxFinal;
		private Button btnBreak;
		private TabControl tcMethods;
		private Button btnClose;
		private ToolStripMenuItem ctxFoundRemove;
		private ToolStripMenuItem ctxFinalRemove;
		private ToolStripMenuItem ctxFinalQueue;
		private ToolStripMenuItem ctxFinalRecognize;
		private ColumnHeader chFoundLink;
		private ColumnHeader chLinksName;
		private GroupBox gbFinalLinksContainer;
		private ToolStripMenuItem ctxFinalOpenInBrowser;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// When called from a finalizer (disposing false), only the base class cleanup runs.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.tbLinkPasteArea = new TextBox();
			this.btnManualFind = new Button();
			this.btnFoundMoveSelected = new Button();
			this.lvFound = new FlickerlessListView();
			this.chFoundLink = new ColumnHeader();
			this.ctxFound = new ContextMenuStrip(this.components);
			this.ctxFoundRemove = new ToolStripMenuItem();
			this.btnAnalyzePage = new Button();
			this.tbPageLink = new TextBox();
			this.chLinksName = new ColumnHeader();
			this.btnClose = new Button();
			this.tcMethods = new TabControl();
			this.btnQueueAll = new Button();
			this.lvFinal = new FlickerlessListView();
			this.ctxFinal = new ContextMenuStrip(this.components);
			this.ctxFinalRecognize = new ToolStripMenuItem();
			this.ctxFinalQueue = new ToolStripMenuItem();
			this.ctxFinalOpenInBrowser = new ToolStripMenuItem();
			this.ctxFinalRemove = new ToolStripMenuItem();
			this.btnRecognize = new Button();
			this.lblStatus = new Label();
			this.btnBreak = new Button();
			this.gbFinalLinksContainer = new GroupBox();
			TabPage tpManualEnteredLinks = new TabPage();
			Label lblTypeOrPasteLinks = new Label();
			TabPage tpPageLinks = new TabPage();
			Label lblFoundLinks = new Label();
			Label lblPageUriInfo = new Label();
			ColumnHeader chLinksProvider = new ColumnHeader();
			ColumnHeader chLinksSize = new ColumnHeader();
			ToolStripSeparator ctxFinalSep01 = new ToolStripSeparator();
			ToolStripSeparator ctxFinalSep02 = new ToolStripSeparator();
			tpManualEnteredLinks.SuspendLayout();
			tpPageLinks.SuspendLayout();
			this.ctxFound.SuspendLayout();
			this.tcMethods.SuspendLayout();
			this.ctxFinal.SuspendLayout();
			this.gbFinalLinksContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// tpManualEnteredLinks
			// 
			tpManualEnteredLinks.Controls.Add(this.tbLinkPasteArea);
			tpManualEnteredLinks.Controls.Add(lblTypeOrPasteLinks);
			tpManualEnteredLinks.Controls.Add(this.btnManualFind);
			tpManualEnteredLinks.Location = new Point(4, 22);
			tpManualEnteredLinks.Name = "tpManualEnteredLinks";
			tpManualEnteredLinks.Padding = new Padding(3);
			tpManualEnteredLinks.Size = new Size(562, 261);
			tpManualEnteredLinks.TabIndex = 0;
			tpManualEnteredLinks.Text = "Manual";
			tpManualEnteredLinks.UseVisualStyleBackColor = true;
			// 
			// tbLinkPasteArea
			// 
			this.tbLinkPasteArea.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbLinkPasteArea.BorderStyle = BorderStyle.FixedSingle;
			this.tbLinkPasteArea.Location = new Point(6, 19);
			this.tbLinkPasteArea.Multiline = true;
			this.tbLinkPasteArea.Name = "tbLinkPasteArea";
			this.tbLinkPasteArea.ScrollBars = ScrollBars.Both;
			this.tbLinkPasteArea.Size = new Size(550, 207);
			this.tbLinkPasteArea.TabIndex = 0;
			this.tbLinkPasteArea.TextChanged += new EventHandler(this.OnManualLinksAreaChanged);
			// 
			// lblTypeOrPasteLinks
			// 
			lblTypeOrPasteLinks.AutoSize = true;
			lblTypeOrPasteLinks.Location = new Point(3, 3);
			lblTypeOrPasteLinks.Name = "lblTypeOrPasteLinks";
			lblTypeOrPasteLinks.Size = new Size(163, 13);
			lblTypeOrPasteLinks.TabIndex = 2;
			lblTypeOrPasteLinks.Text = "Type or paste below links to add.";
			// 
			// btnManualFind
			// 
			this.btnManualFind.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnManualFind.Enabled = false;
			this.btnManualFind.Location = new Point(6, 232);
			this.btnManualFind.Name = "btnManualFind";
			this.btnManualFind.Size = new Size(75, 23);
			this.btnManualFind.TabIndex = 1;
			this.btnManualFind.Text = "Find links";
			this.btnManualFind.UseVisualStyleBackColor = true;
			this.btnManualFind.Click += new EventHandler(this.OnFindManuallyEnteredLinks);
			// 
			// tpPageLinks
			// 
			tpPageLinks.Controls.Add(lblFoundLinks);
			tpPageLinks.Controls.Add(lblPageUriInfo);
			tpPageLinks.Controls.Add(this.btnFoundMoveSelected);
			tpPageLinks.Controls.Add(this.lvFound);
			tpPageLinks.Controls.Add(this.btnAnalyzePage);
			tpPageLinks.Controls.Add(this.tbPageLink);
			tpPageLinks.Location = new Point(4, 22);
			tpPageLinks.Name = "tpPageLinks";
			tpPageLinks.Padding = new Padding(3);
			tpPageLinks.Size = new Size(562, 261);
			tpPageLinks.TabIndex = 1;
			tpPageLinks.Text = "Page";
			tpPageLinks.UseVisualStyleBackColor = true;
			// 
			// lblFoundLinks
			// 
			lblFoundLinks.AutoSize = true;
			lblFoundLinks.Location = new Point(3, 42);
			lblFoundLinks.Name = "lblFoundLinks";
			lblFoundLinks.Size = new Size(64, 13);
			lblFoundLinks.TabIndex = 5;
			lblFoundLinks.Text = "Found links:";
			// 
			// lblPageUriInfo
			// 
			lblPageUriInfo.AutoSize = true;
			lblPageUriInfo.Location = new Point(3, 3);
			lblPageUriInfo.Name = "lblPageUriInfo";
			lblPageUriInfo.Size = new Size(105, 13);
			lblPageUriInfo.TabIndex = 4;
			lblPageUriInfo.Text = "Page link to analyze:";
			// 
			// btnFoundMoveSelected
			// 
			this.btnFoundMoveSelected.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnFoundMoveSelected.Enabled = false;
			this.btnFoundMoveSelected.Location = new Point(6, 232);
			this.btnFoundMoveSelected.Name = "btnFoundMoveSelected";
			this.btnFoundMoveSelected.Size = new Size(100, 23);
			this.btnFoundMoveSelected.TabIndex = 3;
			this.btnFoundMoveSelected.Text = "Move selected";
			this.btnFoundMoveSelected.UseVisualStyleBackColor = true;
			this.btnFoundMoveSelected.Click += new EventHandler(this.OnAddSelectedLinks);
			// 
			// lvFound
			// 
			this.lvFound.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lvFound.BorderStyle = BorderStyle.FixedSingle;
			this.lvFound.CheckBoxes = true;
			this.lvFound.Columns.AddRange(new ColumnHeader[] {
				this.chFoundLink});
			this.lvFound.ContextMenuStrip = this.ctxFound;
			this.lvFound.Location = new Point(6, 58);
			this.lvFound.Name = "lvFound";
			this.lvFound.Size = new Size(550, 168);
			this.lvFound.TabIndex = 2;
			this.lvFound.UseCompatibleStateImageBehavior = false;
			this.lvFound.View = View.Details;
			// 
			// chFoundLink
			// 
			this.chFoundLink.Text = "Link";
			this.chFoundLink.Width = 520;
			// 
			// ctxFound
			// 
			this.ctxFound.Items.AddRange(new ToolStripItem[] {
				this.ctxFoundRemove});
			this.ctxFound.Name = "ctxFoundLinks";
			this.ctxFound.Size = new Size(118, 26);
			// 
			// ctxFoundRemove
			// 
			this.ctxFoundRemove.Name = "ctxFoundRemove";
			this.ctxFoundRemove.Size = new Size(117, 22);
			this.ctxFoundRemove.Text = "Remove";
			// 
			// btnAnalyzePage
			// 
			this.btnAnalyzePage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnAnalyzePage.Enabled = false;
			this.btnAnalyzePage.Location = new Point(481, 16);
			this.btnAnalyzePage.Name = "btnAnalyzePage";
			this.btnAnalyzePage.Size = new Size(75, 23);
			this.btnAnalyzePage.TabIndex = 1;
			this.btnAnalyzePage.Text = "Analyze";
			this.btnAnalyzePage.UseVisualStyleBackColor = true;
			this.btnAnalyzePage.Click += new EventHandler(this.OnAnalyzePage);
			// 
			// tbPageLink
			// 
			this.tbPageLink.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbPageLink.BorderStyle = BorderStyle.FixedSingle;
			this.tbPageLink.Location = new Point(6, 19);
			this.tbPageLink.MaxLength = 255;
			this.tbPageLink.Name = "tbPageLink";
			this.tbPageLink.Size = new Size(469, 20);
			this.tbPageLink.TabIndex = 0;
			this.tbPageLink.Text = "http://";
			this.tbPageLink.TextChanged += new EventHandler(this.OnPageLinkChanged);
			// 
			// chLinksProvider
			// 
			chLinksProvider.Text = "Provider";
			chLinksProvider.TextAlign = HorizontalAlignment.Center;
			chLinksProvider.Width = 100;
			// 
			// chLinksSize
			// 
			chLinksSize.Text = "Size [MB]";
			chLinksSize.TextAlign = HorizontalAlignment.Right;
			chLinksSize.Width = 80;
			// 
			// ctxFinalSep01
			// 
			ctxFinalSep01.Name = "ctxFinalSep01";
			ctxFinalSep01.Size = new Size(189, 6);
			// 
			// ctxFinalSep02
			// 
			ctxFinalSep02.Name = "ctxFinalSep02";
			ctxFinalSep02.Size = new Size(189, 6);
			// 
			// chLinksName
			// 
			this.chLinksName.Text = "Link / Filename";
			this.chLinksName.Width = 360;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(502, 482);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.OnCancel);
			// 
			// tcMethods
			// 
			this.tcMethods.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tcMethods.Controls.Add(tpManualEnteredLinks);
			this.tcMethods.Controls.Add(tpPageLinks);
			this.tcMethods.Location = new Point(7, 7);
			this.tcMethods.Name = "tcMethods";
			this.tcMethods.SelectedIndex = 0;
			this.tcMethods.Size = new Size(570, 287);
			this.tcMethods.TabIndex = 4;
			// 
			// btnQueueAll
			// 
			this.btnQueueAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnQueueAll.DialogResult = DialogResult.OK;
			this.btnQueueAll.Enabled = false;
			this.btnQueueAll.Location = new Point(421, 482);
			this.btnQueueAll.Name = "btnQueueAll";
			this.btnQueueAll.Size = new Size(75, 23);
			this.btnQueueAll.TabIndex = 1;
			this.btnQueueAll.Text = "Queue all";
			this.btnQueueAll.UseVisualStyleBackColor = true;
			this.btnQueueAll.Click += new EventHandler(this.OnQueueRequest);
			// 
			// lvFinal
			// 
			this.lvFinal.BorderStyle = BorderStyle.FixedSingle;
			this.lvFinal.CheckBoxes = true;
			this.lvFinal.Columns.AddRange(new ColumnHeader[] {
				this.chLinksName,
				chLinksSize,
				chLinksProvider});
			this.lvFinal.ContextMenuStrip = this.ctxFinal;
			this.lvFinal.Dock = DockStyle.Fill;
			this.lvFinal.FullRowSelect = true;
			this.lvFinal.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.lvFinal.Location = new Point(3, 16);
			this.lvFinal.Name = "lvFinal";
			this.lvFinal.Size = new Size(564, 157);
			this.lvFinal.Sorting = SortOrder.Ascending;
			this.lvFinal.TabIndex = 3;
			this.lvFinal.UseCompatibleStateImageBehavior = false;
			this.lvFinal.View = View.Details;
			this.lvFinal.ItemChecked += new ItemCheckedEventHandler(this.OnFinalLinkChecked);
			// 
			// ctxFinal
			// 
			this.ctxFinal.Items.AddRange(new ToolStripItem[] {
				this.ctxFinalRecognize,
				this.ctxFinalQueue,
				ctxFinalSep01,
				this.ctxFinalOpenInBrowser,
				ctxFinalSep02,
				this.ctxFinalRemove});
			this.ctxFinal.Name = "ctxFinalContainer";
			this.ctxFinal.Size = new Size(193, 104);
			// 
			// ctxFinalRecognize
			// 
			this.ctxFinalRecognize.Name = "ctxFinalRecognize";
			this.ctxFinalRecognize.Size = new Size(192, 22);
			this.ctxFinalRecognize.Text = "Recognize";
			this.ctxFinalRecognize.Visible = false;
			// 
			// ctxFinalQueue
			// 
			this.ctxFinalQueue.Name = "ctxFinalQueue";
			this.ctxFinalQueue.Size = new Size(192, 22);
			this.ctxFinalQueue.Text = "Queue";
			// 
			// ctxFinalOpenInBrowser
			// 
			this.ctxFinalOpenInBrowser.Name = "ctxFinalOpenInBrowser";
			this.ctxFinalOpenInBrowser.Size = new Size(192, 22);
			this.ctxFinalOpenInBrowser.Text = "Open link in browser...";
			// 
			// ctxFinalRemove
			// 
			this.ctxFinalRemove.Name = "ctxFinalRemove";
			this.ctxFinalRemove.Size = new Size(192, 22);
			this.ctxFinalRemove.Text = "Remove";
			// 
			// btnRecognize
			// 
			this.btnRecognize.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnRecognize.Enabled = false;
			this.btnRecognize.Location = new Point(7, 482);
			this.btnRecognize.Name = "btnRecognize";
			this.btnRecognize.Size = new Size(100, 23);
			this.btnRecognize.TabIndex = 5;
			this.btnRecognize.Text = "Recognize all";
			this.btnRecognize.UseVisualStyleBackColor = true;
			this.btnRecognize.Click += new EventHandler(this.OnRecognizeAvailableLinks);
			// 
			// lblStatus
			// 
			this.lblStatus.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lblStatus.Location = new Point(113, 483);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new Size(221, 22);
			this.lblStatus.TabIndex = 6;
			this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// btnBreak
			// 
			this.btnBreak.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnBreak.Location = new Point(340, 482);
			this.btnBreak.Name = "btnBreak";
			this.btnBreak.Size = new Size(75, 23);
			this.btnBreak.TabIndex = 10;
			this.btnBreak.Text = "Break";
			this.btnBreak.UseVisualStyleBackColor = true;
			this.btnBreak.Visible = false;
			this.btnBreak.Click += new EventHandler(this.OnBreak);
			// 
			// gbFinalLinksContainer
			// 
			this.gbFinalLinksContainer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbFinalLinksContainer.Controls.Add(this.lvFinal);
			this.gbFinalLinksContainer.Location = new Point(7, 300);
			this.gbFinalLinksContainer.Name = "gbFinalLinksContainer";
			this.gbFinalLinksContainer.Size = new Size(570, 176);
			this.gbFinalLinksContainer.TabIndex = 11;
			this.gbFinalLinksContainer.TabStop = false;
			this.gbFinalLinksContainer.Text = "Final links container";
			// 
			// AddLinksForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(584, 512);
			this.Controls.Add(this.gbFinalLinksContainer);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.btnRecognize);
			this.Controls.Add(this.tcMethods);
			this.Controls.Add(this.btnBreak);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnQueueAll);
			this.MinimumSize = new Size(500, 400);
			this.Name = "AddLinksForm";
			this.Padding = new Padding(4);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Add links";
			tpManualEnteredLinks.ResumeLayout(false);
			tpManualEnteredLinks.PerformLayout();
			tpPageLinks.ResumeLayout(false);
			tpPageLinks.PerformLayout();
			this.ctxFound.ResumeLayout(false);
			this.tcMethods.ResumeLayout(false);
			this.ctxFinal.ResumeLayout(false);
			this.gbFinalLinksContainer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
