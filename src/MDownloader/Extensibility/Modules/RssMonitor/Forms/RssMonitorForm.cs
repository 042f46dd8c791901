/*
 * Shows the active entries of every available channel in one list, grouped by channel and narrowed
 * by a filter built from the controls along the top. Below it, the list shows the active files of
 * the focused or selected entry. OnLoad creates the groups, subscribes to module and channel-data
 * events, then builds the rows. Later changes patch single rows instead of reloading, and each
 * patch re-applies the current filter. Only the entry being shown has its file events subscribed,
 * and every subscription is removed in OnClosed. Context-menu commands get the form, the module
 * and the list view they act on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Engine.Common;
using MDownloader.Extensibility.Modules.RssMonitor.Engine;
using MDownloader.Extensibility.Modules.RssMonitor.Forms.Commands;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Forms;
using PostSharp.Patterns.Contracts;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms
{
	/// <summary>
	/// Lists the entries of all available channels, one list view group per channel, and shows the
	/// files of the focused entry below. It updates from module, channel-data and entry events
	/// while open.
	/// </summary>
	class RssMonitorForm
		: Form
		{
			/// <summary>
			/// Supplies channels, their data, entries and the provider list; every lookup in this
			/// form goes through it.
			/// </summary>
			readonly RssMonitorModule module;
			/// <summary>
			/// Caption of the files group box as set by the designer.
			/// </summary>
			readonly string gbLinksHeader;
			/// <summary>
			/// Last applied filter criteria. LoadEntries() rebuilds it from the controls,
			/// OnDynamicFilterChanged changes one flag on it, and InsertItem and UpdateItem test
			/// single entries against it.
			/// </summary>
			RssEntryFilterSpecification filter;
			/// <summary>
			/// The only entry whose file events are subscribed at a time. Set and cleared together
			/// with currentEntryItem by LoadLinks.
			/// </summary>
			RssEntry currentEntry;
			/// <summary>
			/// Row of currentEntry in lvEntries. InsertItem scrolls it back into view.
			/// </summary>
			ListViewItem currentEntryItem;
			
			/// <summary>
			/// Owns the two context menus, which are created with it in InitializeComponent and
			/// disposed through it in Dispose.
			/// </summary>
			private IContainer components;
			private FlickerlessListView lvEntries;
			private FlickerlessListView lvFiles;
			private ContextMenuStrip ctxEntries;
			private ContextMenuStrip ctxLinks;
			private ToolStripMenuItem ctxEntriesRemove;
			private ToolStripMenuItem ctxLinksRemove;
			private ToolStripMenuItem ctxLinksQueue;
			private GroupBox gbFilter;
			private TextBox tbFilterTitle;
			private ComboBox cmbFilterProvider;
			private DateTimePicker dtpFilterPublished;
			private ToolStripMenuItem ctxEntriesOpenInBrowser;
			private ColumnHeader chTitle;
			private ColumnHeader chFilename;
			private ToolStripMenuItem ctxEntriesQueue;
			private ToolStripMenuItem ctxLinksQueueAll;
			private ToolStripMenuItem ctxEntriesRemoveAndUpdate;
			private ToolStripMenuItem ctxEntriesUpdate;
			private ToolStripSeparator toolStripSeparator1;
			private TextBox tbTotalSizeExceeds;
			private GroupBox gbLinks;
			private CheckBox cbHideEmptyEntries;
			private ToolStripMenuItem ctxEntriesInfo;
			private ToolStripSeparator ctxEntriesSep03;
			
			/// <summary>
			/// The module must be non-null. The designer controls must exist before the menus can
			/// be bound and the columns set up, so InitializeComponent runs first.
			/// </summary>
			public RssMonitorForm([NotNull] RssMonitorModule module)
				: base()
			{
				this.module = module;
				
				InitializeComponent();
			
				// entries
				// ... info
				ctxEntries.Bind(lvEntries.ToSelector(), ctxEntriesInfo, new InfoCommandBuilder(this));
				// ... queue
				ctxEntries.Bind(lvEntries.ToSelector(), ctxEntriesQueue, new QueueEntryCommand(this, this.module, lvEntries));
				// ... open in browser
				ctxEntries.Bind(lvEntries.ToSelector(), ctxEntriesOpenInBrowser, new OpenEntryInBrowserCommand(this, this.module, lvEntries));
				// ... update
				ctxEntries.Bind(lvEntries.ToSelector(), ctxEntriesUpdate, new UpdateLinks(this, this.module, lvEntries));
				// ... remove and update
				ctxEntries.Bind(lvEntries.ToSelector(), ctxEntriesRemoveAndUpdate, new RemoveLinksAndUpdateCommand(this, this.module, lvEntries));
				// ... remove
				ctxEntries.Bind(lvEntries.ToSelector(), ctxEntriesRemove, new RemoveEntryCommand(this, this.module, lvEntries));
				
				// links
				// ... queue
				ctxLinks.Bind(lvFiles.ToSelector(), ctxLinksQueue, new QueueLinkCommand(this, this.module, lvFiles));
				// ... queue all
				ctxLinks.Bind(lvFiles.ToSelector(), ctxLinksQueueAll, new QueueAllLinksCommand(this, this.module, lvFiles));
				// .. remove
				ctxLinks.Bind(lvFiles.ToSelector(), ctxLinksRemove, new RemoveLinkCommand(this, this.module, lvFiles));
				
				lvEntries.Spring(chTitle);
				lvFiles.Spring(chFilename);
				
				// Captured after InitializeComponent so it holds the designer caption; LoadLinks
				// appends the entry title to it and restores it when nothing is focused.
				this.gbLinksHeader = this.gbLinks.Text;
				
				// filter
				this.filter = RssEntryFilterSpecification.All;
				
				// Newest first, matching the order LoadEntries builds, so entries inserted later
				// by events land in date order too.
				this.lvEntries.ListViewItemSorter = new RssEntryComparer();
				this.lvFiles.Sorting = SortOrder.Ascending;
			}
			
			#region Form Events
			protected override void OnLoad(EventArgs e)
			{
				// Providers sorted by name, each wrapped as a key/text pair so the combo box can
				// show Name and hand back the ProviderInfo.
				var availableProviders =
					module.GetAvailableProviders()
					.OrderBy(provider => provider.Name)
					.Select(provider => new { Key = provider, Text = provider.Name })
					.ToArray();
				
				this.cmbFilterProvider.DisplayMember = "Text";
				this.cmbFilterProvider.ValueMember = "Key";
				// The leading null-keyed item with empty text means "any provider"; SelectedValue
				// as ProviderInfo then yields null for the filter.
				this.cmbFilterProvider.DataSource =
					new[] { new { Key = (ProviderInfo) null, Text = string.Empty } }
						.Concat(availableProviders)
						.ToArray();
				
				// Defaults to one day back but stays unchecked, so the date limit is off until the
				// user ticks the box.
				this.dtpFilterPublished.Value = DateTime.Now.AddDays(-1);
				this.dtpFilterPublished.Checked = false;
				
				// Groups must exist before entries are built, because BuildItem looks its group up
				// by key.
				LoadChannels();
				LoadEntries();
				
				// The base OnLoad is called only after the lists are filled, so any Load handlers
				// see a populated form.
				base.OnLoad(e);
			}
			
			protected override void OnShown(EventArgs e)
			{
				base.OnShown(e);
				
				// Puts keyboard focus on the entries list when the form first appears, so arrow
				// keys and context-menu keys act on entries.
				lvEntries.Focus();
			}
			
			/// <summary>
			/// Detaching covers only the channels the module lists at close time.
			/// </summary>
			protected override void OnClosed(EventArgs e)
			{
				// Subscriptions hold delegates to this form, so without detaching, the module and
				// feed data would keep calling into a closed form.
				this.DetachRssChannelEvents();
				
				if (this.currentEntry != null)
					this.DetachEvents(currentEntry);
				
				base.OnClosed(e);
			}
			
			protected override void Dispose(bool disposing)
			{
				// components is null only if InitializeComponent has not run.
				if (disposing && this.components != null)
					this.components.Dispose();
				
				base.Dispose(disposing);
			}
			#endregion
			
			#region Load
			/// <summary>
			/// Adds one group per channel, then subscribes to module and per-channel events. The
			/// events are attached only after the groups exist.
			/// </summary>
			private void LoadChannels()
			{
				foreach (var channel in this.module.GetAvailableChannels())
				{
					this.CreateGroup(channel);
				}
				
				this.AttachRssChannelEvents();
			}
			
			/// <summary>
			/// Reads every filter control into a new specification, which replaces the field. The
			/// title is trimmed, an unchecked date picker gives no date limit, and the size box
			/// goes through GetSize.
			/// </summary>
			private void LoadEntries()
			{
				this.filter = new RssEntryFilterSpecification {
					TitleFragment				= this.tbFilterTitle.Text.Trim(),
					Provider					= this.cmbFilterProvider.SelectedValue as ProviderInfo,
					MinimumPublicationTime		= (this.dtpFilterPublished.Checked ? (DateTime?) this.dtpFilterPublished.Value : null),
					MinimumTotalSize			= this.GetSize(),
					HideEmptyEntries			= this.cbHideEmptyEntries.Checked
				};
				
				this.LoadEntries(filter);
			}
			
			private void LoadEntries(RssEntryFilterSpecification filter)
			{
				// The selection is captured before the list is cleared and restored afterwards by
				// matching Tag, so entries that still pass the filter stay selected.
				var selection =
					this.lvEntries.GetSelectedValues<RssEntry>()
					.Select(entry => entry)
					.ToArray();
				
				// Only entries in the Active state are gathered. Archived ones never enter the
				// list.
				var source =
					module.GetAvailableChannels()
					.SelectMany(
						channel => module.GetChannelData(channel).GetEntries(RssEntryState.Active),
						(channel, entry) => entry
					);
				
				var engine = new RssEntryFilterEngine();
				
				// Sorted newest first before AddRange. The row's sub-items follow the designer
				// column order.
				var items =
					engine.Filter(source, this.filter)
					.OrderByDescending(entry => entry.Published)
					.Select(entry => this.BuildItem(entry))
					.ToArray();
				
				this.lvEntries.SuspendLayout();
				
				// Clearing removes every row, including the one LoadLinks last bound. Callers that
				// change the entry list follow with LoadLinks.
				this.lvEntries.Items.Clear();
				this.lvEntries.Items.AddRange(items);
				
				// Rows are matched to the saved selection by equality of their Tag entries.
				// Entries the new filter drops simply leave the selection.
				var reselection =
					(
						from selected in selection
						join row in lvEntries.GetAllItems() on selected equals row.Tag
						select row
					)
					.ToArray();
				
				foreach (var item in reselection)
				{
					item.Selected = true;
					item.EnsureVisible();
				}
				
				this.lvEntries.ResumeLayout();
			}
			
			private void LoadLinks()
			{
				// The focused item wins over the first selected one. With neither, the file list
				// is left empty under the plain header.
				var item		= (lvEntries.FocusedItem ?? lvEntries.GetSelectedItems().FirstOrDefault());
				
				// The previous entry is detached before switching, so file events only ever come
				// from the entry shown.
				if (this.currentEntry != null)
					DetachEvents(this.currentEntry);
				
				this.currentEntry			= null;
				this.currentEntryItem	= null;
				
				// The file list and caption are reset before the null check, so an empty selection
				// leaves a blank list under the plain caption.
				this.lvFiles.Items.Clear();
				this.gbLinks.Text = this.gbLinksHeader;
				
				if (item != null)
				{
					var entry		= (RssEntry) item.Tag;
					// Only Active files are listed, ordered by name. Provider names are resolved
					// in BuildItem(RssFile).
					var files		=
						entry.GetFiles(RssFileState.Active)
						.OrderBy(file => file.Name)
						.Select(file => BuildItem(file))
						.ToArray();
					
					this.lvFiles.Items.AddRange(files);
					this.gbLinks.Text = string.Format("{0} [{1}]", this.gbLinksHeader, entry.Title);
					
					AttachEvents(entry);
					
					// Both fields are set only after AttachEvents, and they stay null when nothing
					// is focused.
					this.currentEntry			= entry;
					this.currentEntryItem	= item;
				}
			}
			
			/// <summary>
			/// Mirrors AttachRssChannelEvents. Removal works with new delegate instances because
			/// delegates with the same target and method compare equal.
			/// </summary>
			private void DetachRssChannelEvents()
			{
				foreach (var channel in this.module.GetAvailableChannels())
				{
					this.DetachEvents(channel);
				}
				
				this.module.ChannelAdded -= new EventHandler<RssChannelEventArgs>(this.OnChannelAdded);
				this.module.ChannelChanged -= new EventHandler<RssChannelEventArgs>(this.OnChannelChanged);
				this.module.ChannelRemoved -= new EventHandler<RssChannelEventArgs>(this.OnChannelRemoved);
			}
			
			private void AttachRssChannelEvents()
			{
				foreach (var channel in this.module.GetAvailableChannels())
				{
					this.AttachEvents(channel);
				}
				
				this.module.ChannelAdded += new EventHandler<RssChannelEventArgs>(this.OnChannelAdded);
				this.module.ChannelChanged += new EventHandler<RssChannelEventArgs>(this.OnChannelChanged);
				this.module.ChannelRemoved += new EventHandler<RssChannelEventArgs>(this.OnChannelRemoved);
			}
			
			/// <summary>
			/// A channel with no data from the module is skipped without error.
			/// </summary>
			private void DetachEvents(RssChannel channel)
			{
				var data = this.module.GetChannelData(channel);
				
				if (data != null)
					this.DetachEvents(data);
			}
			
			private void AttachEvents(RssChannel channel)
			{
				var data = this.module.GetChannelData(channel);
				
				if (data != null)
					this.AttachEvents(data);
			}
			
			private void DetachEvents(RssData data)
			{
				data.EntryAdded -= new EventHandler<RssEntryEventArgs>(this.OnEntryAdded);
				data.EntryChanged -= new EventHandler<RssEntryEventArgs>(this.OnEntryChanged);
				data.EntryRemoved -= new EventHandler<RssEntryEventArgs>(this.OnEntryRemoved);
			}
			
			private void AttachEvents(RssData data)
			{
				data.EntryAdded += new EventHandler<RssEntryEventArgs>(this.OnEntryAdded);
				data.EntryChanged += new EventHandler<RssEntryEventArgs>(this.OnEntryChanged);
				data.EntryRemoved += new EventHandler<RssEntryEventArgs>(this.OnEntryRemoved);
			}
			
			/// <summary>
			/// Removing a handler that was never added does nothing, so this is harmless for an
			/// entry that was not attached.
			/// </summary>
			private void DetachEvents(RssEntry entry)
			{
				entry.FileAdded -= new EventHandler<RssFileEventArgs>(this.OnFileAdded);
				entry.FileChanged -= new EventHandler<RssFileEventArgs>(this.OnFileChanged);
				entry.FileRemoved -= new EventHandler<RssFileEventArgs>(this.OnFileRemoved);
			}
			
			private void AttachEvents(RssEntry entry)
			{
				entry.FileAdded += new EventHandler<RssFileEventArgs>(this.OnFileAdded);
				entry.FileChanged += new EventHandler<RssFileEventArgs>(this.OnFileChanged);
				entry.FileRemoved += new EventHandler<RssFileEventArgs>(this.OnFileRemoved);
			}
			#endregion
			
			#region Events
			/// <summary>
			/// Handlers raised by the module or feed data edit controls and are all marked this
			/// way; a new handler wired to those events needs the same attribute.
			/// </summary>
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnChannelAdded(object sender, RssChannelEventArgs e)
			{
				// The group is created before the data is attached, so the new channel's first
				// EntryAdded already finds its group.
				this.CreateGroup(e.Channel);
				this.AttachEvents(e.Channel);
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnChannelChanged(object sender, RssChannelEventArgs e)
			{
				// Groups are keyed by channel.Id.ToString(), as set in CreateGroup.
				ListViewGroup group = this.lvEntries.Groups[e.Channel.Id.ToString()];
				
				if (group != null)
				{
					group.Header = e.Channel.Name;
				}
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnChannelRemoved(object sender, RssChannelEventArgs e)
			{
				var group = this.lvEntries.Groups[e.Channel.Id.ToString()];
				
				if (group != null)
				{
					this.lvEntries.SuspendLayout();
					
					// Copied to an array first, since removing items while enumerating group.Items
					// would change the collection. Items go before the group so none are left in
					// the list.
					foreach (var item in group.Items.OfType<ListViewItem>().ToArray())
						item.Remove();
					
					this.lvEntries.Groups.Remove(group);
					
					this.lvEntries.ResumeLayout();
				}
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnEntryAdded(object sender, RssEntryEventArgs e)
			{
				this.InsertItem(e.Entry);
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnEntryChanged(object sender, RssEntryEventArgs e)
			{
				// Archived entries leave the list. Any other change either refreshes the row or
				// inserts it, so an entry that now passes the filter, such as one that gained
				// files, shows up.
				if (e.Entry.State == RssEntryState.Archived)
				{
					// Every matching row is removed, not only the first, even though one row per
					// entry is expected.
					foreach (var item in this.lvEntries.GetAllItems().Where(x => x.Tag == e.Entry))
						item.Remove();
				}
				else
				{
					var target = (
						from item in this.lvEntries.GetAllItems()
						where item.Tag == e.Entry
						select item
					)
					.FirstOrDefault();
					
					if (target != null)
						this.UpdateItem(target, e.Entry);
					else
						this.InsertItem(e.Entry);
				}
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnEntryRemoved(object sender, RssEntryEventArgs e)
			{
				// Removes any row tagged with the entry. An entry the filter had hidden matches
				// nothing and is ignored.
				foreach (var item in this.lvEntries.GetAllItems().Where(x => x.Tag == e.Entry))
					item.Remove();
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnFileAdded(object sender, RssFileEventArgs e)
			{
				// Only the current entry is subscribed, so the file always belongs to the shown
				// list. The owner row is refreshed because its totals changed.
				this.InsertItem(e.File);
				// If the owner's row no longer passes the filter, UpdateItem removes it, while the
				// file list stays as it is.
				this.UpdateItem(e.File.Owner);
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnFileChanged(object sender, RssFileEventArgs e)
			{
				// Archived files leave the file list, matching LoadLinks, which lists only Active
				// files.
				if (e.File.State == RssFileState.Archived)
				{
					foreach (var item in this.lvFiles.GetAllItems().Where(x => x.Tag == e.File))
						item.Remove();
				}
				else
				{
					this.UpdateItem(e.File);
				}
				
				// The owner's totals change in both branches, so its row is refreshed in each.
				this.UpdateItem(e.File.Owner);
			}
			
			[MethodSynchronizer(MethodSynchronizerMode.Invoke)]
			private void OnFileRemoved(object sender, RssFileEventArgs e)
			{
				foreach (var item in this.lvFiles.GetAllItems().Where(x => x.Tag == e.File))
					item.Remove();
				
				this.UpdateItem(e.File.Owner);
			}
			
			/// <summary>
			/// Wired to the hide-empty check box, so toggling it re-filters at once without
			/// pressing Filter.
			/// </summary>
			private void OnDynamicFilterChanged(object sender, EventArgs e)
			{
				// Only this flag is refreshed; the other criteria stay as last applied with Filter
				// or Enter, not as currently typed.
				this.filter.HideEmptyEntries = this.cbHideEmptyEntries.Checked;
				this.LoadEntries(filter);
			}
			#endregion
			
			#region Helpers
			private DataSize GetSize()
			{
				// An empty or unparsable size gives DataSize.Zero. Input is capped at five
				// characters by the designer.
				if (this.tbTotalSizeExceeds.Text.Trim().Length == 0)
					return DataSize.Zero;
				
				double value;
				bool isSuccessful;
				
				// TryParse uses the current culture, so the decimal separator follows the user's
				// locale.
				isSuccessful = double.TryParse(this.tbTotalSizeExceeds.Text.Trim(), out value);
				
				if (isSuccessful == false)
					return DataSize.Zero;
				
				// Text is megabytes and becomes bytes, for example 1.5 gives 1.5 * 1024 * 1024 =
				// 1572864.
				return new DataSize(DataSizeMode.Exact, Convert.ToInt64(Math.Round(value * 1024 * 1024, 0)));
			}
			
			/// <summary>
			/// Produces the three sub-items in the order of the file columns: name, size in
			/// megabytes, provider names.
			/// </summary>
			private ListViewItem BuildItem(RssFile file)
			{
				// Resources whose provider id is not among the available providers are dropped by
				// the join. Duplicates are collapsed below, so each provider name appears once.
				var providers =
					file.GetResources()
					.Join(
						this.module.GetAvailableProviders(),
						resource => resource.Provider,
						provider => provider.Id,
						(resource, provider) => new { resource, provider }
					)
					.OrderBy(e => e.provider.Name);
				
				// Deferred until Distinct runs below, so the module's provider list is read when
				// the row is built.
				var prov_names = providers.Select(e => e.provider.Name);
				
				var data = new string[] {
					file.Name,
					file.Size.ToString(DataSizeFormat.Megabytes),
					string.Join("; ", prov_names.Distinct().ToArray()).Trim()
				};
				
				var item = new ListViewItem(data) { Tag = file };
				
				return item;
			}
			
			/// <summary>
			/// Produces the five sub-items in the entry column order. Size and both counts consider
			/// Active files only, as in UpdateItem.
			/// </summary>
			private ListViewItem BuildItem(RssEntry entry)
			{
				var title = entry.Title;
				// Uses the default DateTime format of the current culture. This only affects the
				// text, since sorting uses RssEntryComparer on the Tag.
				var published = entry.Published.ToString();
				var size = entry.GetTotalSize(RssFileState.Active).ToString(DataSizeFormat.Megabytes);
				var providers = entry.GetProvidersCount(RssFileState.Active).ToString();
				var links = entry.GetLinksCount(RssFileState.Active).ToString();
				
				var data = new string[] {
					title, published, size, providers, links
				};
				
				var item = new ListViewItem(data) {
					Tag = entry,
					Group = this.lvEntries.Groups[entry.Owner.Channel.ToString()]
				};
				
				return item;
			}
			
			/// <summary>
			/// Updates only rows already present. An entry that was filtered out stays out here,
			/// whereas OnEntryChanged inserts it.
			/// </summary>
			private void UpdateItem(RssEntry entry)
			{
				var items = lvEntries.GetAllItems().Where(x => x.Tag == entry);
				
				foreach (var item in items)
					this.UpdateItem(item, entry);
			}
			
			private void UpdateItem(ListViewItem item, RssEntry entry)
			{
				var engine = new RssEntryFilterEngine();
				
				// The current filter is re-checked on every update, so a row whose entry no longer
				// qualifies, for example when its total size falls under the minimum, is removed
				// instead of refreshed.
				if (engine.Filter(new[] { entry }, filter).Any())
				{
					this.lvEntries.SuspendLayout();
					
					// Sub-item indices follow the column order: 2 total size, 3 providers, 4
					// links. Title and publication time are not refreshed.
					item.SubItems[2].Text = entry.GetTotalSize(RssFileState.Active).ToString(DataSizeFormat.Megabytes);
					item.SubItems[3].Text = entry.GetProvidersCount(RssFileState.Active).ToString();
					item.SubItems[4].Text = entry.GetLinksCount(RssFileState.Active).ToString();
					
					this.lvEntries.ResumeLayout();
				}
				else
					item.Remove();
			}
			
			/// <summary>
			/// Every file row tagged with this file is refreshed. None match when the file belongs
			/// to an entry that is not shown.
			/// </summary>
			private void UpdateItem(RssFile file)
			{
				var items = lvFiles.GetAllItems().Where(x => x.Tag == file);
				
				foreach (var item in items)
					this.UpdateItem(item, file);
			}
			
			private void UpdateItem(ListViewItem item, RssFile file)
			{
				// Same provider resolution as BuildItem(RssFile). Both must stay alike, or a
				// refreshed row would differ from a freshly built one.
				var providers =
					file.GetResources()
					.Join(
						this.module.GetAvailableProviders(),
						resource => resource.Provider,
						provider => provider.Id,
						(resource, provider) => new { resource, provider }
					)
					.OrderBy(e => e.provider.Name);
				
				var prov_names = providers.Select(e => e.provider.Name);
				
				this.lvFiles.SuspendLayout();
				
				// Column 1 is size and 2 is providers, as in BuildItem(RssFile).
				item.SubItems[1].Text = file.Size.ToString(DataSizeFormat.Megabytes);
				item.SubItems[2].Text = string.Join("; ", prov_names.Distinct().ToArray()).Trim();
				
				this.lvFiles.ResumeLayout();
			}
			
			/// <summary>
			/// An entry that fails the current filter is dropped without a row. A later
			/// OnEntryChanged can still add it.
			/// </summary>
			private void InsertItem(RssEntry entry)
			{
				var engine = new RssEntryFilterEngine();
				
				if (engine.Filter(new[] { entry }, filter).Any())
				{
					var item = this.BuildItem(entry);
					
					this.lvEntries.Items.Add(item);
					
					// Keeps the entry whose files are shown in view after an insert shifts the
					// rows.
					if (this.currentEntryItem != null)
						this.currentEntryItem.EnsureVisible();
				}
			}
			
			/// <summary>
			/// No filter and no duplicate check apply here. lvFiles.Sorting keeps the new row in
			/// filename order.
			/// </summary>
			private void InsertItem(RssFile file)
			{
				var item = this.BuildItem(file);
				
				this.lvFiles.Items.Add(item);
			}
			
			/// <summary>
			/// The group Name is the key that OnChannelChanged and OnChannelRemoved look up. The
			/// Tag keeps the channel itself.
			/// </summary>
			private ListViewGroup CreateGroup(RssChannel channel)
			{
				var group = new ListViewGroup {
					Header = channel.Name,
					Name = channel.Id.ToString(),
					Tag = channel
				};
				
				this.lvEntries.Groups.Add(group);
				
				return group;
			}
			#endregion

		#region Event Handlers
        #region Event Handlers - Form
        private void OnClose(object sender, EventArgs e)
        {
            // Closing raises OnClosed, which removes all event subscriptions.
            this.Close();
        }
        #endregion

        #region Event Handlers - Filter
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged can fire once per item when the selection changes, and each
            // call rebuilds the file list and re-subscribes.
            this.LoadLinks();
        }

        private void OnFilter(object sender, EventArgs e)
        {
            // Entries are reloaded first because clearing the list drops the old items; LoadLinks
            // then rebinds the files to whatever is focused or selected now.
            this.LoadEntries();
            this.LoadLinks();

            // Hands focus back to the entries after the Filter button took it.
            lvEntries.Focus();
        }

        /// <summary>
        /// Attached to KeyDown of the title, provider, date and size controls. Unlike OnFilter, it
        /// leaves focus in the control where Enter was pressed.
        /// </summary>
        private void OnKeyEnter(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            
            // Same reload order as OnFilter: entries first, then files for the new focus.
            this.LoadEntries();
            this.LoadLinks();
        }
        #endregion
        #endregion

			#region Component Designer
			/// <summary>
			/// Builds and lays out all controls. The column order set here fixes the sub-item
			/// indices used by BuildItem and UpdateItem. The picker value set here is replaced in
			/// OnLoad.
			/// </summary>
			private void InitializeComponent()
			{
				this.components = new Container();
				this.cbHideEmptyEntries = new CheckBox();
				this.lvEntries = new FlickerlessListView();
				this.chTitle = new ColumnHeader();
				this.ctxEntries = new ContextMenuStrip(this.components);
				this.ctxEntriesQueue = new ToolStripMenuItem();
				this.ctxEntriesOpenInBrowser = new ToolStripMenuItem();
				this.ctxEntriesUpdate = new ToolStripMenuItem();
				this.ctxEntriesRemoveAndUpdate = new ToolStripMenuItem();
				this.toolStripSeparator1 = new ToolStripSeparator();
				this.ctxEntriesRemove = new ToolStripMenuItem();
				this.gbLinks = new GroupBox();
				this.lvFiles = new FlickerlessListView();
				this.chFilename = new ColumnHeader();
				this.ctxLinks = new ContextMenuStrip(this.components);
				this.ctxLinksQueue = new ToolStripMenuItem();
				this.ctxLinksQueueAll = new ToolStripMenuItem();
				this.ctxLinksRemove = new ToolStripMenuItem();
				this.gbFilter = new GroupBox();
				this.tbTotalSizeExceeds = new TextBox();
				this.dtpFilterPublished = new DateTimePicker();
				this.cmbFilterProvider = new ComboBox();
				this.tbFilterTitle = new TextBox();
				this.ctxEntriesInfo = new ToolStripMenuItem();
				this.ctxEntriesSep03 = new ToolStripSeparator();
				GroupBox grpEntries = new GroupBox();
				ColumnHeader chPublished = new ColumnHeader();
				ColumnHeader chTotalSize = new ColumnHeader();
				ColumnHeader chProviders = new ColumnHeader();
				ColumnHeader chLinks = new ColumnHeader();
				ToolStripSeparator ctxEntriesSep01 = new ToolStripSeparator();
				ColumnHeader chSize = new ColumnHeader();
				ColumnHeader chFileProviders = new ColumnHeader();
				ToolStripSeparator ctxLinks01 = new ToolStripSeparator();
				Button btnClose = new Button();
				Button btnFilter = new Button();
				Label lblFilterTitle = new Label();
				Label lblFilterProvider = new Label();
				Label lblFilterPublished = new Label();
				Label lblTotalSizeExceeds = new Label();
				grpEntries.SuspendLayout();
				this.ctxEntries.SuspendLayout();
				this.gbLinks.SuspendLayout();
				this.ctxLinks.SuspendLayout();
				this.gbFilter.SuspendLayout();
				this.SuspendLayout();
				// 
				// grpEntries
				// 
				grpEntries.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				grpEntries.Controls.Add(this.cbHideEmptyEntries);
				grpEntries.Controls.Add(this.lvEntries);
				grpEntries.Location = new Point(7, 71);
				grpEntries.Name = "grpEntries";
				grpEntries.Size = new Size(720, 267);
				grpEntries.TabIndex = 2;
				grpEntries.TabStop = false;
				grpEntries.Text = "RSS entries";
				// 
				// cbHideEmptyEntries
				// 
				this.cbHideEmptyEntries.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
				this.cbHideEmptyEntries.AutoSize = true;
				this.cbHideEmptyEntries.Checked = true;
				this.cbHideEmptyEntries.CheckState = CheckState.Checked;
				this.cbHideEmptyEntries.Location = new Point(6, 244);
				this.cbHideEmptyEntries.Name = "cbHideEmptyEntries";
				this.cbHideEmptyEntries.Size = new Size(178, 17);
				this.cbHideEmptyEntries.TabIndex = 1;
				this.cbHideEmptyEntries.Text = "Do not show entries without files";
				this.cbHideEmptyEntries.UseVisualStyleBackColor = true;
				this.cbHideEmptyEntries.CheckedChanged += new EventHandler(this.OnDynamicFilterChanged);
				// 
				// lvEntries
				// 
				this.lvEntries.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				this.lvEntries.BorderStyle = BorderStyle.FixedSingle;
				this.lvEntries.Columns.AddRange(new ColumnHeader[] {
					this.chTitle,
					chPublished,
					chTotalSize,
					chProviders,
					chLinks
				});
				this.lvEntries.ContextMenuStrip = this.ctxEntries;
				this.lvEntries.FullRowSelect = true;
				this.lvEntries.HideSelection = false;
				this.lvEntries.Location = new Point(6, 19);
				this.lvEntries.Name = "lvEntries";
				this.lvEntries.Size = new Size(708, 219);
				this.lvEntries.TabIndex = 0;
				this.lvEntries.UseCompatibleStateImageBehavior = false;
				this.lvEntries.View = View.Details;
				this.lvEntries.SelectedIndexChanged += new EventHandler(this.OnSelectionChanged);
				// 
				// chTitle
				// 
				this.chTitle.Text = "Title";
				this.chTitle.Width = 340;
				// 
				// chPublished
				// 
				chPublished.Text = "Published";
				chPublished.TextAlign = HorizontalAlignment.Center;
				chPublished.Width = 120;
				// 
				// chTotalSize
				// 
				chTotalSize.Text = "Total size [MB]";
				chTotalSize.TextAlign = HorizontalAlignment.Right;
				chTotalSize.Width = 100;
				// 
				// chProviders
				// 
				chProviders.Text = "Providers";
				chProviders.TextAlign = HorizontalAlignment.Center;
				// 
				// chLinks
				// 
				chLinks.Text = "Links";
				chLinks.TextAlign = HorizontalAlignment.Center;
				// 
				// ctxEntries
				// 
				this.ctxEntries.Items.AddRange(new ToolStripItem[] {
					this.ctxEntriesInfo,
					ctxEntriesSep01,
					this.ctxEntriesQueue,
					this.ctxEntriesOpenInBrowser,
					this.toolStripSeparator1,
					this.ctxEntriesUpdate,
					this.ctxEntriesRemoveAndUpdate,
					this.ctxEntriesSep03,
					this.ctxEntriesRemove
				});
				this.ctxEntries.Name = "ctxEntries";
				this.ctxEntries.Size = new Size(208, 176);
				// 
				// ctxEntriesQueue
				// 
				this.ctxEntriesQueue.Name = "ctxEntriesQueue";
				this.ctxEntriesQueue.Size = new Size(207, 22);
				this.ctxEntriesQueue.Text = "Queue";
				// 
				// ctxEntriesOpenInBrowser
				// 
				this.ctxEntriesOpenInBrowser.Name = "ctxEntriesOpenInBrowser";
				this.ctxEntriesOpenInBrowser.Size = new Size(207, 22);
				this.ctxEntriesOpenInBrowser.Text = "Open in browser";
				// 
				// ctxEntriesSep01
				// 
				ctxEntriesSep01.Name = "ctxEntriesSep01";
				ctxEntriesSep01.Size = new Size(204, 6);
				// 
				// ctxEntriesUpdate
				// 
				this.ctxEntriesUpdate.Name = "ctxEntriesUpdate";
				this.ctxEntriesUpdate.Size = new Size(207, 22);
				this.ctxEntriesUpdate.Text = "Update links";
				// 
				// ctxEntriesRemoveAndUpdate
				// 
				this.ctxEntriesRemoveAndUpdate.Name = "ctxEntriesRemoveAndUpdate";
				this.ctxEntriesRemoveAndUpdate.Size = new Size(207, 22);
				this.ctxEntriesRemoveAndUpdate.Text = "Remove links and update";
				// 
				// toolStripSeparator1
				// 
				this.toolStripSeparator1.Name = "toolStripSeparator1";
				this.toolStripSeparator1.Size = new Size(204, 6);
				// 
				// ctxEntriesRemove
				// 
				this.ctxEntriesRemove.Name = "ctxEntriesRemove";
				this.ctxEntriesRemove.Size = new Size(207, 22);
				this.ctxEntriesRemove.Text = "Remove";
				// 
				// chSize
				// 
				chSize.Text = "Size [MB]";
				chSize.TextAlign = HorizontalAlignment.Right;
				chSize.Width = 80;
				// 
				// chFileProviders
				// 
				chFileProviders.Text = "Providers";
				chFileProviders.TextAlign = HorizontalAlignment.Center;
				chFileProviders.Width = 200;
				// 
				// ctxLinks01
				// 
				ctxLinks01.Name = "ctxLinks01";
				ctxLinks01.Size = new Size(121, 6);
				// 
				// btnClose
				// 
				btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				btnClose.Location = new Point(652, 522);
				btnClose.Name = "btnClose";
				btnClose.Size = new Size(75, 23);
				btnClose.TabIndex = 2;
				btnClose.Text = "Close";
				btnClose.UseVisualStyleBackColor = true;
				btnClose.Click += new EventHandler(this.OnClose);
				// 
				// btnFilter
				// 
				btnFilter.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				btnFilter.Location = new Point(639, 29);
				btnFilter.Name = "btnFilter";
				btnFilter.Size = new Size(75, 23);
				btnFilter.TabIndex = 8;
				btnFilter.Text = "Filter";
				btnFilter.UseVisualStyleBackColor = true;
				btnFilter.Click += new EventHandler(this.OnFilter);
				// 
				// lblFilterTitle
				// 
				lblFilterTitle.AutoSize = true;
				lblFilterTitle.Location = new Point(3, 15);
				lblFilterTitle.Name = "lblFilterTitle";
				lblFilterTitle.Size = new Size(93, 13);
				lblFilterTitle.TabIndex = 0;
				lblFilterTitle.Text = "Title contains text:";
				// 
				// lblFilterProvider
				// 
				lblFilterProvider.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				lblFilterProvider.AutoSize = true;
				lblFilterProvider.Location = new Point(164, 16);
				lblFilterProvider.Name = "lblFilterProvider";
				lblFilterProvider.Size = new Size(76, 13);
				lblFilterProvider.TabIndex = 2;
				lblFilterProvider.Text = "Is provided by:";
				// 
				// lblFilterPublished
				// 
				lblFilterPublished.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				lblFilterPublished.AutoSize = true;
				lblFilterPublished.Location = new Point(301, 15);
				lblFilterPublished.Name = "lblFilterPublished";
				lblFilterPublished.Size = new Size(104, 13);
				lblFilterPublished.TabIndex = 4;
				lblFilterPublished.Text = "Was published after:";
				// 
				// lblTotalSizeExceeds
				// 
				lblTotalSizeExceeds.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				lblTotalSizeExceeds.AutoSize = true;
				lblTotalSizeExceeds.Location = new Point(519, 16);
				lblTotalSizeExceeds.Name = "lblTotalSizeExceeds";
				lblTotalSizeExceeds.Size = new Size(123, 13);
				lblTotalSizeExceeds.TabIndex = 6;
				lblTotalSizeExceeds.Text = "Total size exceeds [MB]:";
				// 
				// gbLinks
				// 
				this.gbLinks.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				this.gbLinks.Controls.Add(this.lvFiles);
				this.gbLinks.Location = new Point(7, 344);
				this.gbLinks.Name = "gbLinks";
				this.gbLinks.Size = new Size(720, 172);
				this.gbLinks.TabIndex = 1;
				this.gbLinks.TabStop = false;
				this.gbLinks.Text = "Available files";
				// 
				// lvFiles
				// 
				this.lvFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				this.lvFiles.BorderStyle = BorderStyle.FixedSingle;
				this.lvFiles.Columns.AddRange(new ColumnHeader[] {
					this.chFilename,
					chSize,
					chFileProviders
				});
				this.lvFiles.ContextMenuStrip = this.ctxLinks;
				this.lvFiles.FullRowSelect = true;
				this.lvFiles.HideSelection = false;
				this.lvFiles.Location = new Point(6, 19);
				this.lvFiles.Name = "lvFiles";
				this.lvFiles.Size = new Size(708, 147);
				this.lvFiles.TabIndex = 0;
				this.lvFiles.UseCompatibleStateImageBehavior = false;
				this.lvFiles.View = View.Details;
				// 
				// chFilename
				// 
				this.chFilename.Text = "Filename";
				this.chFilename.Width = 400;
				// 
				// ctxLinks
				// 
				this.ctxLinks.Items.AddRange(new ToolStripItem[] {
					this.ctxLinksQueue,
					this.ctxLinksQueueAll,
					ctxLinks01,
					this.ctxLinksRemove
				});
				this.ctxLinks.Name = "ctxLinks";
				this.ctxLinks.Size = new Size(125, 76);
				// 
				// ctxLinksQueue
				// 
				this.ctxLinksQueue.Name = "ctxLinksQueue";
				this.ctxLinksQueue.Size = new Size(124, 22);
				this.ctxLinksQueue.Text = "Queue";
				// 
				// ctxLinksQueueAll
				// 
				this.ctxLinksQueueAll.Name = "ctxLinksQueueAll";
				this.ctxLinksQueueAll.Size = new Size(124, 22);
				this.ctxLinksQueueAll.Text = "Queue all";
				// 
				// ctxLinksRemove
				// 
				this.ctxLinksRemove.Name = "ctxLinksRemove";
				this.ctxLinksRemove.Size = new Size(124, 22);
				this.ctxLinksRemove.Text = "Remove";
				// 
				// gbFilter
				// 
				this.gbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				this.gbFilter.Controls.Add(lblTotalSizeExceeds);
				this.gbFilter.Controls.Add(this.tbTotalSizeExceeds);
				this.gbFilter.Controls.Add(lblFilterPublished);
				this.gbFilter.Controls.Add(this.dtpFilterPublished);
				this.gbFilter.Controls.Add(lblFilterProvider);
				this.gbFilter.Controls.Add(this.cmbFilterProvider);
				this.gbFilter.Controls.Add(lblFilterTitle);
				this.gbFilter.Controls.Add(this.tbFilterTitle);
				this.gbFilter.Controls.Add(btnFilter);
				this.gbFilter.Location = new Point(7, 7);
				this.gbFilter.Name = "gbFilter";
				this.gbFilter.Size = new Size(720, 58);
				this.gbFilter.TabIndex = 0;
				this.gbFilter.TabStop = false;
				this.gbFilter.Text = "Filter";
				// 
				// tbTotalSizeExceeds
				// 
				this.tbTotalSizeExceeds.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				this.tbTotalSizeExceeds.Location = new Point(522, 31);
				this.tbTotalSizeExceeds.MaxLength = 5;
				this.tbTotalSizeExceeds.Name = "tbTotalSizeExceeds";
				this.tbTotalSizeExceeds.Size = new Size(111, 20);
				this.tbTotalSizeExceeds.TabIndex = 7;
				this.tbTotalSizeExceeds.TextAlign = HorizontalAlignment.Right;
				this.tbTotalSizeExceeds.KeyDown += new KeyEventHandler(this.OnKeyEnter);
				// 
				// dtpFilterPublished
				// 
				this.dtpFilterPublished.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				this.dtpFilterPublished.Checked = false;
				this.dtpFilterPublished.CustomFormat = "yyyy MMMM dd      HH:mm:ss";
				this.dtpFilterPublished.Format = DateTimePickerFormat.Custom;
				this.dtpFilterPublished.Location = new Point(304, 31);
				this.dtpFilterPublished.MinDate = new DateTime(2000, 1, 1, 0, 0, 0, 0);
				this.dtpFilterPublished.Name = "dtpFilterPublished";
				this.dtpFilterPublished.ShowCheckBox = true;
				this.dtpFilterPublished.Size = new Size(212, 20);
				this.dtpFilterPublished.TabIndex = 5;
				this.dtpFilterPublished.Value = new DateTime(2009, 4, 6, 19, 5, 11, 0);
				this.dtpFilterPublished.KeyDown += new KeyEventHandler(this.OnKeyEnter);
				// 
				// cmbFilterProvider
				// 
				this.cmbFilterProvider.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				this.cmbFilterProvider.DropDownStyle = ComboBoxStyle.DropDownList;
				this.cmbFilterProvider.FormattingEnabled = true;
				this.cmbFilterProvider.Location = new Point(167, 31);
				this.cmbFilterProvider.Name = "cmbFilterProvider";
				this.cmbFilterProvider.Size = new Size(131, 21);
				this.cmbFilterProvider.TabIndex = 3;
				this.cmbFilterProvider.KeyDown += new KeyEventHandler(this.OnKeyEnter);
				// 
				// tbFilterTitle
				// 
				this.tbFilterTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				this.tbFilterTitle.Location = new Point(6, 31);
				this.tbFilterTitle.Name = "tbFilterTitle";
				this.tbFilterTitle.Size = new Size(155, 20);
				this.tbFilterTitle.TabIndex = 1;
				this.tbFilterTitle.KeyDown += new KeyEventHandler(this.OnKeyEnter);
				// 
				// ctxEntriesInfo
				// 
				this.ctxEntriesInfo.Name = "ctxEntriesInfo";
				this.ctxEntriesInfo.Size = new Size(207, 22);
				this.ctxEntriesInfo.Text = "Info";
				// 
				// ctxEntriesSep03
				// 
				this.ctxEntriesSep03.Name = "ctxEntriesSep03";
				this.ctxEntriesSep03.Size = new Size(204, 6);
				// 
				// RssMonitorForm
				// 
				this.AutoScaleDimensions = new SizeF(6F, 13F);
				this.AutoScaleMode = AutoScaleMode.Font;
				this.ClientSize = new Size(734, 554);
				this.Controls.Add(this.gbFilter);
				this.Controls.Add(btnClose);
				this.Controls.Add(this.gbLinks);
				this.Controls.Add(grpEntries);
				this.MinimumSize = new Size(750, 590);
				this.Name = "RssMonitorForm";
				this.Padding = new Padding(4);
				this.ShowIcon = false;
				this.StartPosition = FormStartPosition.CenterParent;
				this.Text = "RSS Monitor";
				grpEntries.ResumeLayout(false);
				grpEntries.PerformLayout();
				this.ctxEntries.ResumeLayout(false);
				this.gbLinks.ResumeLayout(false);
				this.ctxLinks.ResumeLayout(false);
				this.gbFilter.ResumeLayout(false);
				this.gbFilter.PerformLayout();
				this.ResumeLayout(false);
			}
			#endregion
			
			/// <summary>
			/// Orders entry rows by the publication time of their tagged entries. It is installed
			/// as lvEntries' ListViewItemSorter.
			/// </summary>
			private sealed class RssEntryComparer
				: IComparer
			{
				public int Compare(object x, object y)
				{
					var first = (RssEntry) ((ListViewItem) x).Tag;
					var second = (RssEntry) ((ListViewItem) y).Tag;
					
					// Negated so later publication times sort first. Every item's Tag must be an
					// RssEntry or the casts above throw.
					return -DateTime.Compare(first.Published, second.Published);
				}
			}
    }
}
