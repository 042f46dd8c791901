/*
 * Runs FilesTube searches through the module, lists the matching entries, and shows the files of
 * the selected entry. A search, or a "More" extension, calls the module in a method marked for
 * background work and builds the list rows there. It then hands them to a completion method marked
 * for synchronization, which replaces or appends rows, rewires StateChanged handlers and stores
 * the query and result. Entry state changes refresh the matching row, including rows hidden by the
 * strict title filter, and rebuild the files pane when the shown entry changes. The IAsynchronous
 * callbacks lock the input groups and Close while work runs and record the running thread for
 * Break.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Aspects.WinForms.Asynchronousity;

using Draridex.Commons.Extensions;
using Draridex.Commons.Extensions.Commands;
using Draridex.Commons.Forms;

using MDownloader.Engine.Common;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Commands;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms
{
    /// <summary>
    /// Besides being a form, it implements IExceptionHandler, whose Handle shows an error message
    /// box, and IAsynchronous, whose callbacks lock and unlock the controls and record the worker
    /// thread.
    /// </summary>
    internal class FilesTubeForm : Form, IExceptionHandler, IAsynchronous
    {
        // Data

        private readonly FilesTubeModule module;

        private readonly string gbResultsHeader;
        private readonly string gbFilesHeader;

        /// <summary>
        /// Non-null means work is in progress; OnClosing and OnBreak both read it.
        /// </summary>
        private Thread currentThread;

        /// <summary>
        /// The entry whose files fill lvFiles, or null when nothing is selected;
        /// OnEntryStateChanged compares it by reference.
        /// </summary>
        private FilesTubeEntry currentEntry;
        /// <summary>
        /// The results row of currentEntry, set and cleared together with it in LoadFiles.
        /// </summary>
        private ListViewItem currentEntryItem;

        /// <summary>
        /// Query of the last completed search, null until one completes; Extend and
        /// EnableStrictFilter read it instead of the filter controls.
        /// </summary>
        private FilesTubeQuery query;
        /// <summary>
        /// Latest result, replaced after each Search or Extend and handed back to module.Extend as
        /// the point to continue from.
        /// </summary>
        private FilesTubeResult result;

        /// <summary>
        /// Results rows taken out of lvResults by the strict filter; they stay here so
        /// DisableStrictFilter can put them back and OnEntryStateChanged can still update them.
        /// </summary>
        private ListViewItem[] hidden;

        // Controls

        private IContainer components;
        private GroupBox gbFilter;
        private TextBox tbQueryText;
        private DateTimePicker dtpFilterPublished;
        private GroupBox gbResults;
        private GroupBox gbFiles;
        private FlickerlessListView lvResults;
        private ColumnHeader chTitle;
        private FlickerlessListView lvFiles;
        private ColumnHeader chFilename;
        private Button btnBreak;
        private Label lblProgress;
        private Button btnClose;
        private ContextMenuStrip ctxResults;
        private ToolStripMenuItem ctxResultsAnalyze;
        private ColumnHeader chMainProvider;
        private ToolStripMenuItem ctxResultsOpenDetailsInBrowser;
        private ContextMenuStrip ctxFiles;
        private ToolStripMenuItem ctxFilesQueue;
        private ToolStripMenuItem ctxFilesOpenInBrowser;
        private ToolStripMenuItem ctxResultsOpenSourcePageInBrowser;
        private Button btnMore;
        private CheckBox cbStrictFilter;
        private ComboBox cmbExtension;

        // Logic

        public FilesTubeForm(FilesTubeModule module, string query)
        {
            this.module = module;

            // The controls must exist before the menu bindings and the header captures below read
            // them.
            InitializeComponent();
            
            // Results popup
            ctxResults.Bind(lvResults.ToSelector(),
                            ctxResultsAnalyze, new AnalyzeEntryCommand(this, module, lvResults));
            ctxResults.Bind(lvResults.ToSelector(),
                            ctxResultsOpenDetailsInBrowser, new OpenDetailsInBrowserCommand(this, lvResults));
            ctxResults.Bind(lvResults.ToSelector(),
                            ctxResultsOpenSourcePageInBrowser, new OpenSourcePageInBrowserCommand(this, lvResults));
            // Files popup
            ctxFiles.Bind(lvFiles.ToSelector(),
                          ctxFilesQueue, new QueueResourcesCommand(this, module, lvFiles));
            ctxFiles.Bind(lvFiles.ToSelector(),
                          ctxFilesOpenInBrowser, new OpenResourceInBrowserCommand(this, lvFiles));

            // The designer headers are kept so that counts and titles can be appended and later
            // reset.
            gbResultsHeader = gbResults.Text;
            gbFilesHeader = gbFiles.Text;

            // FilesTubeEntryComparer casts every row tag to FilesTubeEntry, so only rows from
            // BuildItem(entry) may be added to lvResults.
            lvResults.ListViewItemSorter = new FilesTubeEntryComparer();

            lvResults.Spring(chTitle);
            lvFiles.Spring(chFilename);

            tbQueryText.Text = query;
            // Selects the first extension item, so the SelectedItem read in BuildQuery always has
            // a value.
            cmbExtension.SelectedIndex = 0;

            // An empty array rather than null lets Concat and Length work before the first search.
            hidden = new ListViewItem[0];
        }

        /// <summary>
        /// The |= keeps a cancellation already requested instead of overwriting it with false.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing is refused while a background search runs. currentThread is set in OnTick
            // and cleared in OnComplete.
            e.Cancel |= (currentThread != null);

            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Handlers are unhooked so that entries no longer call into the closed form.
            DetachEvents(lvResults.GetAllValues<FilesTubeEntry>());

            base.OnClosed(e);
        }

        /// <summary>
        /// The search uses the text passed to the constructor together with the designer defaults
        /// for extension and date.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            // A search starts automatically only when the form was opened with query text.
            if (tbQueryText.TextLength > 0)
            {
                Search();
            }

            base.OnShown(e);
        }

        /// <summary>
        /// Reads the filter controls at call time; only Search uses it, while Extend reuses the
        /// stored query.
        /// </summary>
        private FilesTubeQuery BuildQuery()
        {
            // Trimming means whitespace-only input becomes an empty query string.
            string text = tbQueryText.Text.Trim();
            // The constructor selects index 0, so SelectedItem is not null here.
            string extension = cmbExtension.SelectedItem.ToString().Trim();
            // When the date checkbox is cleared, the query gets no publish date.
            DateTime? published = (dtpFilterPublished.Checked ? dtpFilterPublished.Value : (DateTime?)null);

            return new FilesTubeQuery(text, extension, published);
        }

        /// <summary>
        /// Builds a files row whose three cells follow the lvFiles columns Filename, Size and
        /// Provider. The provider shown is the owning entry's, not the resource's.
        /// </summary>
        private ListViewItem BuildItem(FilesTubeEntry entry, Resource source)
        {
            var name = source.Name;
            var size = source.Size.ToString();
            // An entry without a provider shows an empty cell rather than throwing.
            var provider = entry.Provider != null ? entry.Provider.Name : string.Empty;

            var item = new ListViewItem(new[]
                {
                    name,
                    size,
                    provider,
                }) { Tag = source };
            // A file row carries its resource in the item tag and its owning entry in the first
            // sub-item.
            item.SubItems[0].Tag = entry;

            return item;
        }

        /// <summary>
        /// Builds a results row whose seven cells follow the lvResults column order Title,
        /// Published, Total size, State, Links, Files and Provider, with the entry as the tag.
        /// </summary>
        private ListViewItem BuildItem(FilesTubeEntry entry)
        {
            var title = entry.Title;
            // DateTime.ToString formats with the current culture.
            var published = entry.Added.ToString();
            var totalSize = entry.GetTotalSize().ToString();
            var state = GetStateName(entry.State);
            var links = entry.GetLinks().Length.ToString();
            var files = entry.GetSources().Length.ToString();
            var provider = entry.Provider != null ? entry.Provider.Name : string.Empty;

            var item = new ListViewItem(new[]
                {
                    title,
                    published,
                    totalSize,
                    state,
                    links,
                    files,
                    provider,
                }) { Tag = entry };

            return item;
        }

        private void UpdateItem(ListViewItem item, FilesTubeEntry entry)
        {
            // These indices must follow the column order in BuildItem. Title and published date
            // are never refreshed.
            item.SubItems[2].Text = entry.GetTotalSize().ToString();
            item.SubItems[3].Text = GetStateName(entry.State);
            item.SubItems[4].Text = entry.GetLinks().Length.ToString();
            item.SubItems[5].Text = entry.GetSources().Length.ToString();
            item.SubItems[6].Text = (entry.Provider != null ? entry.Provider.Name : string.Empty);
        }

        private string GetStateName(FilesTubeEntryState state)
        {
            // Checks run in priority order: Removed, then Files, Links and Info. A state with both
            // the Links and Info bits shows "Links". With none of these bits set, the state is
            // empty.
            if ((state & FilesTubeEntryState.Removed) == FilesTubeEntryState.Removed)
            {
                return FilesTubeEntryState.Removed.ToString();
            }

            if ((state & FilesTubeEntryState.Files) == FilesTubeEntryState.Files)
            {
                return FilesTubeEntryState.Files.ToString();
            }

            if ((state & FilesTubeEntryState.Links) == FilesTubeEntryState.Links)
            {
                return FilesTubeEntryState.Links.ToString();
            }

            if ((state & FilesTubeEntryState.Info) == FilesTubeEntryState.Info)
            {
                return FilesTubeEntryState.Info.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Each call adds one more subscription, so every entry attached here must later pass
        /// through DetachEvents to stop its callbacks.
        /// </summary>
        private void AttachEvents(FilesTubeEntry[] entries)
        {
            foreach (FilesTubeEntry entry in entries)
            {
                entry.StateChanged += OnEntryStateChanged;
            }
        }

        /// <summary>
        /// OnClosed and OnSearchCompleted call this with the entries taken from lvResults.
        /// </summary>
        private void DetachEvents(FilesTubeEntry[] entries)
        {
            foreach (FilesTubeEntry entry in entries)
            {
                entry.StateChanged -= OnEntryStateChanged;
            }
        }

        /// <summary>
        /// Called on selection change, after each completed search and when the shown entry changes
        /// state; only the first selected row is used.
        /// </summary>
        private void LoadFiles()
        {
            ListViewItem item = lvResults.GetSelectedItems().FirstOrDefault();

            // State is reset first, so with nothing selected the files pane stays empty and no
            // entry is tracked.
            currentEntry = null;
            currentEntryItem = null;

            lvFiles.Items.Clear();
            gbFiles.Text = gbFilesHeader;

            if (item != null)
            {
                // Results rows carry their FilesTubeEntry as the tag, set in BuildItem(entry).
                FilesTubeEntry entry = (FilesTubeEntry)item.Tag;

                // Files are ordered by name; the lazy sequence is built only by the ToArray below.
                IEnumerable<ListViewItem> series = entry.GetSources()
                                                        .OrderBy(source => source.Name)
                                                        .Select(source => BuildItem(entry, source));

                lvFiles.Items.AddRange(series.ToArray());
                // With the designer header "Files" and an entry titled "Demo", the group reads
                // "Files [Demo]".
                gbFiles.Text = string.Format("{0} [{1}]", gbFilesHeader, entry.Title);

                currentEntry = entry;
                currentEntryItem = item;
            }
        }

        /// <summary>
        /// The More button starts disabled and is enabled only by a completion method, which also
        /// sets query, so query is set whenever this runs from OnMore.
        /// </summary>
        private void Extend()
        {
            Extend(query);
        }

        /// <summary>
        /// Rows are built here and passed to OnExtendCompleted, which is the only step that touches
        /// the list controls and stores the new result.
        /// </summary>
        [ExceptionHandled]
        [Asynchronous(AsynchronousMode.Background, "Searching...")]
        private void Extend(FilesTubeQuery query)
        {
            // The previous result is passed along so that the module can continue from it.
            FilesTubeResult result = module.Extend(query, this.result);

            IEnumerable<ListViewItem> series = result.GetEntries()
                                                     .Select(entry => BuildItem(entry));

            OnExtendCompleted(query, result, series.ToArray());
        }

        [ExceptionHandled]
        [MethodSynchronizer(MethodSynchronizerMode.Default)]
        private void OnExtendCompleted(FilesTubeQuery query, FilesTubeResult result, ListViewItem[] items)
        {
            // The shown count is the new page plus rows already listed plus rows hidden by the
            // strict filter. It must be computed before AddRange, while Items.Count still excludes
            // the new page. For example, 20 new, 20 listed and 5 hidden with 100 total gives
            // "Results (45 of 100)".
            gbResults.Text = string.Format("{0} ({1} of {2})", gbResultsHeader, result.Count +
                                                                       lvResults.Items.Count +
                                                           hidden.Length, result.Total);

            // The bulk add is bracketed by SuspendLayout and ResumeLayout so the list lays out
            // once.
            lvResults.SuspendLayout();
            lvResults.Items.AddRange(items.ToArray());
            lvResults.ResumeLayout();

            // Only the new page's entries are attached; rows from earlier pages were attached when
            // they arrived.
            AttachEvents(result.GetEntries());

            // Stored so that the next Extend continues from this result.
            this.result = result;

            // "More" stays available only while the result is not sealed and fewer rows are listed
            // than the reported total.
            btnMore.Enabled = (!this.result.IsSealed &&
                               lvResults.Items.Count < this.result.Total);

            // The filter is reapplied so that the newly added page is filtered too.
            if (cbStrictFilter.Checked) EnableStrictFilter();
        }

        /// <summary>
        /// Builds the query from the filter controls at the moment of the click or key press.
        /// </summary>
        private void Search()
        {
            Search(BuildQuery());
        }

        [ExceptionHandled]
        [Asynchronous(AsynchronousMode.Background, "Searching...")]
        private void Search(FilesTubeQuery query)
        {
            // Unlike Extend, no previous result is passed, so the search starts from the
            // beginning.
            FilesTubeResult result = module.Search(query);

            IEnumerable<ListViewItem> series = result.GetEntries()
                                                     .Select(entry => BuildItem(entry));

            OnSearchCompleted(query, result, series.ToArray());
        }

        [ExceptionHandled]
        [MethodSynchronizer(MethodSynchronizerMode.Default)]
        private void OnSearchCompleted(FilesTubeQuery query, FilesTubeResult result, ListViewItem[] items)
        {
            // With the designer header "Results", 20 entries of 350 total give "Results (20 of
            // 350)".
            gbResults.Text = string.Format("{0} ({1} of {2})", gbResultsHeader, result.Count, result.Total);

            // Handlers are unhooked from the previous entries before the list is replaced, so
            // stale entries stop updating this form.
            DetachEvents(lvResults.GetAllValues<FilesTubeEntry>());

            lvResults.SuspendLayout();
            lvResults.Items.Clear();
            lvResults.Items.AddRange(items.ToArray());
            lvResults.ResumeLayout();

            // The handlers detached above are replaced with handlers on the new entries only.
            AttachEvents(result.GetEntries());

            // The list was just replaced, so this clears the files pane and resets the tracked
            // entry.
            LoadFiles();

            // The query is stored only when a search completes. "More" therefore continues the
            // last completed search, not the current filter text, and EnableStrictFilter below
            // relies on it being set.
            this.query = query;
            this.result = result;

            // Hidden rows belonged to the previous search and are discarded. Clearing happens
            // before the filter is reapplied below.
            hidden = new ListViewItem[0];

            // Here hidden is empty, so Items.Count holds every row of this search. Example: 20
            // rows listed, 100 total and not sealed enables More; 100 of 100 disables it.
            btnMore.Enabled = (!this.result.IsSealed &&
                               lvResults.Items.Count < this.result.Total);

            if (cbStrictFilter.Checked) EnableStrictFilter();
        }
        
        /// <summary>
        /// Runs when the checkbox is ticked and after each completed search or extension while it
        /// stays ticked. It filters against the stored query string, not the current text box.
        /// </summary>
        private void EnableStrictFilter()
        {
            // Before any search completes there is nothing to filter, so toggling the checkbox
            // does nothing.
            if (query == null) return;
            
            // Only rows still listed are offered to Filter, so rows already hidden stay hidden
            // without being checked again.
            var entries = module.Filter(query.QueryString, lvResults.GetAllValues<FilesTubeEntry>());
            // Rows whose entry is missing from the module's filtered set get hidden. Matching uses
            // Equals on the item tag.
            var items = lvResults.GetAllItems().Where(x => !entries.Any(y => x.Tag.Equals(y))).ToArray();

            lvResults.SuspendLayout();

            // The ToArray above is needed because this loop removes from lvResults.Items, which
            // that query enumerates.
            foreach (ListViewItem item in items)
            {
                lvResults.Items.Remove(item);

                // Removed rows are deselected so that they come back unselected when the filter is
                // turned off.
                item.Selected = false;
                item.Focused = false;
            }
            
            lvResults.ResumeLayout();
            
            // Hidden rows accumulate across repeated filtering and extending until
            // DisableStrictFilter restores them all.
            hidden = hidden.Concat(items).ToArray();
        }

        /// <summary>
        /// Restores every hidden row, including rows hidden over several extensions, so the counts
        /// in OnExtendCompleted no longer include them.
        /// </summary>
        private void DisableStrictFilter()
        {
            lvResults.SuspendLayout();

            lvResults.Items.AddRange(hidden);

            lvResults.ResumeLayout();

            hidden = new ListViewItem[0];
        }

        private void OnSearch(object sender, EventArgs e)
        {
            Search();
        }

        /// <summary>
        /// Keys.Return and Keys.Enter are the same value, so the Enter key matches.
        /// </summary>
        private void OnKeyEnter(object sender, KeyEventArgs e)
        {
            // Enter in the text box or date picker starts a search.
            if (e.KeyCode != Keys.Return) return;

            Search();
        }

        private void OnClose(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Break is visible only between OnStart and OnComplete; the null check covers a click
        /// after OnComplete has cleared the thread.
        /// </summary>
        private void OnBreak(object sender, EventArgs e)
        {
            if (currentThread != null) currentThread.Abort();
        }

        private void OnMore(object sender, EventArgs e)
        {
            Extend();
        }

        /// <summary>
        /// SelectedIndexChanged fires on deselection as well, and LoadFiles then finds no selected
        /// row and clears the pane.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            LoadFiles();
        }

        /// <summary>
        /// The sender is cast to FilesTubeEntry because this handler is attached only through
        /// AttachEvents.
        /// </summary>
        [MethodSynchronizer(MethodSynchronizerMode.Default)]
        private void OnEntryStateChanged(object sender, EventArgs e)
        {
            FilesTubeEntry entry = (FilesTubeEntry)sender;
            
            // Hidden rows are searched too, so they show current values when restored. The match
            // is by reference.
            ListViewItem toBeUpdated = lvResults.GetAllItems().Concat(hidden).FirstOrDefault(x => x.Tag == entry);
            // When no listed or hidden row carries the entry, nothing is updated.
            if (toBeUpdated != null) UpdateItem(toBeUpdated, entry);

            // The files pane is rebuilt when the entry it shows changes.
            if (currentEntry == entry) LoadFiles();
        }

        /// <summary>
        /// Ticking hides non-matching rows; clearing restores all hidden rows at once.
        /// </summary>
        private void OnStrictFilterChanged(object sender, EventArgs e)
        {
            if (cbStrictFilter.Checked)
            {
                EnableStrictFilter();
            }
            else
            {
                DisableStrictFilter();
            }
        }

        // Interfaces/IExceptionHandler

        [MethodSynchronizer]
        void IExceptionHandler.Handle(Exception ex)
        {
            // Only the exception message is shown, with the form title as caption.
            MessageBox.Show(this, ex.Message, this.Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Interfaces/IAsynchronous

        [MethodSynchronizer]
        void IAsynchronous.OnStart(string message)
        {
            // Input and Close are disabled while work runs, so no second search can start and the
            // form cannot be closed.
            gbFilter.Enabled = false;
            gbResults.Enabled = false;
            gbFiles.Enabled = false;
            btnClose.Enabled = false;

            // Break becomes visible only while work runs; OnComplete hides it again.
            btnBreak.Visible = true;
            lblProgress.Text = message;
        }

        /// <summary>
        /// Unlike the other two callbacks it touches no control, only the field.
        /// </summary>
        void IAsynchronous.OnTick(Thread thread)
        {
            // The running thread is recorded for Break and for the closing guard.
            currentThread = thread;
        }

        [MethodSynchronizer]
        void IAsynchronous.OnComplete()
        {
            gbFilter.Enabled = true;
            gbResults.Enabled = true;
            gbFiles.Enabled = true;
            btnClose.Enabled = true;

            btnBreak.Visible = false;
            lblProgress.ResetText();

            // Clearing the thread lets the form close again and turns Break into a no-op.
            currentThread = null;
        }

        // Designer

        protected override void Dispose(bool disposing)
        {
            // components owns both context menus, which were created with it, so disposing it
            // disposes them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The lvResults and lvFiles column orders set here must match the cell orders in both
        /// BuildItem overloads and the indices in UpdateItem. Labels, the Search button, several
        /// column headers and the separators are locals, so the code reaches them only through
        /// their parents.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.btnClose = new Button();
            this.gbFilter = new GroupBox();
            this.cmbExtension = new ComboBox();
            this.dtpFilterPublished = new DateTimePicker();
            this.tbQueryText = new TextBox();
            this.gbResults = new GroupBox();
            this.cbStrictFilter = new CheckBox();
            this.btnMore = new Button();
            this.lvResults = new FlickerlessListView();
            this.chTitle = new ColumnHeader();
            this.chMainProvider = new ColumnHeader();
            this.ctxResults = new ContextMenuStrip(this.components);
            this.ctxResultsAnalyze = new ToolStripMenuItem();
            this.ctxResultsOpenDetailsInBrowser = new ToolStripMenuItem();
            this.ctxResultsOpenSourcePageInBrowser = new ToolStripMenuItem();
            this.gbFiles = new GroupBox();
            this.lvFiles = new FlickerlessListView();
            this.chFilename = new ColumnHeader();
            this.ctxFiles = new ContextMenuStrip(this.components);
            this.ctxFilesQueue = new ToolStripMenuItem();
            this.ctxFilesOpenInBrowser = new ToolStripMenuItem();
            this.btnBreak = new Button();
            this.lblProgress = new Label();
            Label lblQueryText = new Label();
            Label lblFilterPublished = new Label();
            Button btnSearch = new Button();
            ColumnHeader chPublished = new ColumnHeader();
            ColumnHeader chTotalSize = new ColumnHeader();
            ColumnHeader chState = new ColumnHeader();
            ColumnHeader chLinks = new ColumnHeader();
            ColumnHeader chSize = new ColumnHeader();
            ColumnHeader chProvider = new ColumnHeader();
            ColumnHeader chFiles = new ColumnHeader();
            ToolStripSeparator ctxResultsSep01 = new ToolStripSeparator();
            ToolStripSeparator ctxFilesSep01 = new ToolStripSeparator();
            Label lblExtension = new Label();
            this.gbFilter.SuspendLayout();
            this.gbResults.SuspendLayout();
            this.ctxResults.SuspendLayout();
            this.gbFiles.SuspendLayout();
            this.ctxFiles.SuspendLayout();
            this.SuspendLayout();
            // lblQueryText
            lblQueryText.AutoSize = true;
            lblQueryText.Location = new Point(3, 16);
            lblQueryText.Name = "lblQueryText";
            lblQueryText.Size = new Size(58, 13);
            lblQueryText.TabIndex = 0;
            lblQueryText.Text = "Query text:";
            // lblFilterPublished
            lblFilterPublished.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblFilterPublished.AutoSize = true;
            lblFilterPublished.Location = new Point(468, 16);
            lblFilterPublished.Name = "lblFilterPublished";
            lblFilterPublished.Size = new Size(104, 13);
            lblFilterPublished.TabIndex = 4;
            lblFilterPublished.Text = "Was published after:";
            // btnSearch
            btnSearch.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSearch.Location = new Point(689, 29);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new Size(75, 23);
            btnSearch.TabIndex = 6;
            btnSearch.Text = "Search";
            btnSearch.UseVisualStyleBackColor = true;
            btnSearch.Click += OnSearch;
            // chPublished
            chPublished.Text = "Published";
            chPublished.TextAlign = HorizontalAlignment.Center;
            chPublished.Width = 115;
            // chTotalSize
            chTotalSize.Text = "Total size [MB]";
            chTotalSize.TextAlign = HorizontalAlignment.Right;
            chTotalSize.Width = 85;
            // chState
            chState.Text = "State";
            chState.TextAlign = HorizontalAlignment.Center;
            // chLinks
            chLinks.Text = "Links";
            chLinks.TextAlign = HorizontalAlignment.Center;
            chLinks.Width = 40;
            // chSize
            chSize.Text = "Size [MB]";
            chSize.TextAlign = HorizontalAlignment.Right;
            chSize.Width = 80;
            // chProvider
            chProvider.Text = "Provider";
            chProvider.TextAlign = HorizontalAlignment.Center;
            chProvider.Width = 120;
            // chFiles
            chFiles.Text = "Files";
            chFiles.TextAlign = HorizontalAlignment.Center;
            chFiles.Width = 40;
            // ctxResultsSep01
            ctxResultsSep01.Name = "ctxResultsSep01";
            ctxResultsSep01.Size = new Size(225, 6);
            // ctxFilesSep01
            ctxFilesSep01.Name = "ctxFilesSep01";
            ctxFilesSep01.Size = new Size(158, 6);
            // lblExtension
            lblExtension.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblExtension.AutoSize = true;
            lblExtension.Location = new Point(341, 16);
            lblExtension.Name = "lblExtension";
            lblExtension.Size = new Size(56, 13);
            lblExtension.TabIndex = 2;
            lblExtension.Text = "Extension:";
            // btnClose
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new Point(702, 522);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += OnClose;
            // gbFilter
            this.gbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbFilter.Controls.Add(lblExtension);
            this.gbFilter.Controls.Add(this.cmbExtension);
            this.gbFilter.Controls.Add(btnSearch);
            this.gbFilter.Controls.Add(lblFilterPublished);
            this.gbFilter.Controls.Add(this.dtpFilterPublished);
            this.gbFilter.Controls.Add(lblQueryText);
            this.gbFilter.Controls.Add(this.tbQueryText);
            this.gbFilter.Location = new Point(7, 7);
            this.gbFilter.Name = "gbFilter";
            this.gbFilter.Size = new Size(770, 58);
            this.gbFilter.TabIndex = 0;
            this.gbFilter.TabStop = false;
            this.gbFilter.Text = "Filter";
            // cmbExtension
            this.cmbExtension.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbExtension.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbExtension.Items.AddRange(new object[]
                {
                    "",
                    "avi",
                    "mp3",
                    "mpeg",
                    "mpg",
                    "rar",
                    "wma",
                    "wmv",
                    "zip",
                });
            this.cmbExtension.Location = new Point(344, 32);
            this.cmbExtension.Name = "cmbExtension";
            this.cmbExtension.Size = new Size(121, 21);
            this.cmbExtension.TabIndex = 3;
            // dtpFilterPublished
            this.dtpFilterPublished.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.dtpFilterPublished.Checked = false;
            this.dtpFilterPublished.CustomFormat = "yyyy MMMM dd      HH:mm:ss";
            this.dtpFilterPublished.Format = DateTimePickerFormat.Custom;
            this.dtpFilterPublished.Location = new Point(471, 32);
            this.dtpFilterPublished.MinDate = new DateTime(2009, 1, 1, 0, 0, 0, 0);
            this.dtpFilterPublished.Name = "dtpFilterPublished";
            this.dtpFilterPublished.ShowCheckBox = true;
            this.dtpFilterPublished.Size = new Size(212, 20);
            this.dtpFilterPublished.TabIndex = 5;
            this.dtpFilterPublished.Value = new DateTime(2009, 4, 6, 19, 5, 11, 0);
            this.dtpFilterPublished.KeyDown += OnKeyEnter;
            // tbQueryText
            this.tbQueryText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbQueryText.Location = new Point(6, 32);
            this.tbQueryText.Name = "tbQueryText";
            this.tbQueryText.Size = new Size(332, 20);
            this.tbQueryText.TabIndex = 1;
            this.tbQueryText.KeyDown += OnKeyEnter;
            // gbResults
            this.gbResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gbResults.Controls.Add(this.cbStrictFilter);
            this.gbResults.Controls.Add(this.btnMore);
            this.gbResults.Controls.Add(this.lvResults);
            this.gbResults.Location = new Point(7, 71);
            this.gbResults.Name = "gbResults";
            this.gbResults.Size = new Size(770, 267);
            this.gbResults.TabIndex = 1;
            this.gbResults.TabStop = false;
            this.gbResults.Text = "Results";
            // cbStrictFilter
            this.cbStrictFilter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbStrictFilter.AutoSize = true;
            this.cbStrictFilter.Location = new Point(6, 242);
            this.cbStrictFilter.Name = "cbStrictFilter";
            this.cbStrictFilter.Size = new Size(250, 17);
            this.cbStrictFilter.TabIndex = 3;
            this.cbStrictFilter.Text = "Show only items which contain query text in title";
            this.cbStrictFilter.UseVisualStyleBackColor = true;
            this.cbStrictFilter.CheckedChanged += OnStrictFilterChanged;
            // btnMore
            this.btnMore.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnMore.Enabled = false;
            this.btnMore.Location = new Point(689, 238);
            this.btnMore.Name = "btnMore";
            this.btnMore.Size = new Size(75, 23);
            this.btnMore.TabIndex = 2;
            this.btnMore.Text = "More";
            this.btnMore.UseVisualStyleBackColor = true;
            this.btnMore.Click += OnMore;
            // lvResults
            this.lvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvResults.BorderStyle = BorderStyle.FixedSingle;
            this.lvResults.Columns.AddRange(new ColumnHeader[]
                {
                    this.chTitle,
                    chPublished,
                    chTotalSize,
                    chState,
                    chLinks,
                    chFiles,
                    this.chMainProvider,
                });
            this.lvResults.ContextMenuStrip = this.ctxResults;
            this.lvResults.FullRowSelect = true;
            this.lvResults.HideSelection = false;
            this.lvResults.Location = new Point(6, 19);
            this.lvResults.Name = "lvResults";
            this.lvResults.Size = new Size(758, 213);
            this.lvResults.Sorting = SortOrder.Descending;
            this.lvResults.TabIndex = 1;
            this.lvResults.UseCompatibleStateImageBehavior = false;
            this.lvResults.View = View.Details;
            this.lvResults.SelectedIndexChanged += OnSelectionChanged;
            // chTitle
            this.chTitle.Text = "Title";
            this.chTitle.Width = 275;
            // chMainProvider
            this.chMainProvider.Text = "Provider";
            this.chMainProvider.TextAlign = HorizontalAlignment.Center;
            this.chMainProvider.Width = 120;
            // ctxResults
            this.ctxResults.Items.AddRange(new ToolStripItem[]
                {
                    this.ctxResultsAnalyze,
                    ctxResultsSep01,
                    this.ctxResultsOpenDetailsInBrowser,
                    this.ctxResultsOpenSourcePageInBrowser,
                });
            this.ctxResults.Name = "ctxResults";
            this.ctxResults.Size = new Size(229, 76);
            // ctxResultsAnalyze
            this.ctxResultsAnalyze.Name = "ctxResultsAnalyze";
            this.ctxResultsAnalyze.Size = new Size(228, 22);
            this.ctxResultsAnalyze.Text = "Analyze";
            // ctxResultsOpenDetailsInBrowser
            this.ctxResultsOpenDetailsInBrowser.Name = "ctxResultsOpenDetailsInBrowser";
            this.ctxResultsOpenDetailsInBrowser.Size = new Size(228, 22);
            this.ctxResultsOpenDetailsInBrowser.Text = "Open details in browser";
            // ctxResultsOpenSourcePageInBrowser
            this.ctxResultsOpenSourcePageInBrowser.Name = "ctxResultsOpenSourcePageInBrowser";
            this.ctxResultsOpenSourcePageInBrowser.Size = new Size(228, 22);
            this.ctxResultsOpenSourcePageInBrowser.Text = "Open source page in browser";
            // gbFiles
            this.gbFiles.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gbFiles.Controls.Add(this.lvFiles);
            this.gbFiles.Location = new Point(7, 344);
            this.gbFiles.Name = "gbFiles";
            this.gbFiles.Size = new Size(770, 172);
            this.gbFiles.TabIndex = 2;
            this.gbFiles.TabStop = false;
            this.gbFiles.Text = "Files";
            // lvFiles
            this.lvFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvFiles.BorderStyle = BorderStyle.FixedSingle;
            this.lvFiles.Columns.AddRange(new ColumnHeader[]
                {
                    this.chFilename,
                    chSize,
                    chProvider,
                });
            this.lvFiles.ContextMenuStrip = this.ctxFiles;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.HideSelection = false;
            this.lvFiles.Location = new Point(6, 19);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new Size(758, 147);
            this.lvFiles.TabIndex = 1;
            this.lvFiles.UseCompatibleStateImageBehavior = false;
            this.lvFiles.View = View.Details;
            // chFilename
            this.chFilename.Text = "Filename";
            this.chFilename.Width = 535;
            // ctxFiles
            this.ctxFiles.Items.AddRange(new ToolStripItem[]
                {
                    this.ctxFilesQueue,
                    ctxFilesSep01,
                    this.ctxFilesOpenInBrowser,
                });
            this.ctxFiles.Name = "ctxFiles";
            this.ctxFiles.Size = new Size(162, 54);
            // ctxFilesQueue
            this.ctxFilesQueue.Name = "ctxFilesQueue";
            this.ctxFilesQueue.Size = new Size(161, 22);
            this.ctxFilesQueue.Text = "Queue";
            // ctxFilesOpenInBrowser
            this.ctxFilesOpenInBrowser.Name = "ctxFilesOpenInBrowser";
            this.ctxFilesOpenInBrowser.Size = new Size(161, 22);
            this.ctxFilesOpenInBrowser.Text = "Open in browser";
            // btnBreak
            this.btnBreak.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnBreak.Location = new Point(7, 522);
            this.btnBreak.Name = "btnBreak";
            this.btnBreak.Size = new Size(75, 23);
            this.btnBreak.TabIndex = 4;
            this.btnBreak.Text = "Break";
            this.btnBreak.UseVisualStyleBackColor = true;
            this.btnBreak.Visible = false;
            this.btnBreak.Click += OnBreak;
            // lblProgress
            this.lblProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblProgress.Location = new Point(88, 522);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new Size(608, 23);
            this.lblProgress.TabIndex = 5;
            this.lblProgress.TextAlign = ContentAlignment.MiddleLeft;
            // FilesTubeForm
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 552);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.btnBreak);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.gbFiles);
            this.Controls.Add(this.gbResults);
            this.Controls.Add(this.gbFilter);
            this.MinimumSize = new Size(750, 590);
            this.Name = "FilesTubeForm";
            this.Padding = new Padding(4);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FilesTube Searcher";
            this.gbFilter.ResumeLayout(false);
            this.gbFilter.PerformLayout();
            this.gbResults.ResumeLayout(false);
            this.gbResults.PerformLayout();
            this.ctxResults.ResumeLayout(false);
            this.gbFiles.ResumeLayout(false);
            this.ctxFiles.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        #region FilesTubeEntryComparer

        /// <summary>
        /// Orders result rows by the Added date of the entries in their tags.
        /// </summary>
        private sealed class FilesTubeEntryComparer : IComparer
        {
            /// <summary>
            /// Example: if x was added before y, DateTime.Compare returns a negative value, the
            /// negation makes it positive, and x is placed after y.
            /// </summary>
            public int Compare(object x, object y)
            {
                // Every row in the results list must carry a FilesTubeEntry tag, otherwise the
                // cast throws.
                FilesTubeEntry xc = (FilesTubeEntry)((ListViewItem)x).Tag;
                FilesTubeEntry yc = (FilesTubeEntry)((ListViewItem)y).Tag;

                // The result is negated, so later Added dates sort first.
                return -(DateTime.Compare(xc.Added, yc.Added));
            }
        }

        #endregion
    }
}
