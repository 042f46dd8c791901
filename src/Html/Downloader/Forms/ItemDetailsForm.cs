/*
 * Shows a live, read-only view of one download entry: its basic fields, sources, tasks, tags and a
 * speed chart. The constructor takes a first snapshot from the engine and wires the source
 * commands. OnLoad fills the controls and then subscribes to engine events, and OnClosed removes
 * those handlers. Two paths keep the view current. One is a 500 ms timer (OnTick) and the other is
 * the engine events (OnChanged, OnProgressChanged). Both swap the shared details snapshot and pass
 * the previous one to Refresh, which rebuilds a list only when its contents differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Extensions;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms
{
    internal class ItemDetailsForm : Form
    {
        /// <summary>
        /// The current snapshot. Fill and Refresh methods read it, and OnTick and OnChanged replace
        /// it, keeping the prior one only to diff against.
        /// </summary>
        private DownloadEntryDetails details;
        /// <summary>
        /// Key passed to GetDetails on each tick. OnTick moves it to the newest snapshot's Entry,
        /// while OnChanged queries by the event target and leaves it as is.
        /// </summary>
        private DownloadEntry item;
        private readonly IEngineService engine;

        /// <summary>
        /// The first GetDetails result must not be null, because the constructor reads
        /// details.Entry straight away.
        /// </summary>
        public ItemDetailsForm(IEngineService engine, IHistoryBrowser browser, DownloadEntry item)
        {
            this.engine = engine;
            this.item = item;
            details = this.engine.GetDetails(item);

            InitializeComponent();

            lvSources.Spring(chName);
            lvTasks.Spring(chTaskName);
            lvTags.Spring(chTagValue);

            // details.Entry is read once here, so the enable and disable commands keep the entry
            // from the constructor's snapshot, not from later refreshes.
            ctxSources.Bind(lvSources.ToSelector(),
                            ctxSourcesEnable,
                            new Commands.Details.EnableSourceCommand(this, lvSources, this.engine, details.Entry));

            ctxSources.Bind(lvSources.ToSelector(),
                            ctxSourcesDisable,
                            new Commands.Details.DisableSourceCommand(this, lvSources, this.engine, details.Entry));

            ctxSources.Bind(lvSources.ToSelector(),
                            ctxSourcesOpenInBrowser,
                            new Commands.Details.OpenInBrowserCommand(this, lvSources));

            // The speed chart covers only this entry's Id.
            ucSpeed.Initialize(browser, new[] { details.Entry.Id });
        }

        /// <summary>
        /// Synchronized locks this instance for the whole call.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void OnLoad(EventArgs e)
        {
            // Identifier, name and origin are written only here. Later refreshes touch only size,
            // status, progress and the lists.
            tbIdentifier.Text   = details.Entry.Id.ToString();
            tbName.Text         = details.Entry.Name;
            tbSize.Text         = details.Entry.Size.ToString(DataSizeFormat.Megabytes);
            tbProgress.Text     = details.Entry.Progress.Value.ToString(DataSizeFormat.Megabytes);
            tbStatus.Text       = details.Entry.Status.ToString();

            tbOrigin.Text   = details.Entry.Origin;

            // Sources keep the engine's order. Tasks, by contrast, are sorted by name in
            // FillTasks.
            var sources = details.Entry.Resources
                                 .Select(resource => BuildItem(resource));

            // ToArray runs BuildItem for each resource, which looks up that resource's provider in
            // the current snapshot.
            lvSources.Items.AddRange(sources.ToArray());

            FillTasks();
            FillTags();

            // Load handlers run before the engine events are attached below.
            base.OnLoad(e);

            // Handlers are attached only after the lists are filled, so an event cannot refresh
            // half-built controls.
            engine.Events.ItemChanged          += OnChanged;
            // Progress has its own handler because it carries a DownloadEntryProgressEventArgs and
            // updates only one box.
            engine.Events.ItemProgressChanged  += OnProgressChanged;
            engine.Events.ItemFailed           += OnChanged;
            engine.Events.ItemFinished         += OnChanged;
            engine.Events.ItemQueued           += OnChanged;
            engine.Events.ItemStarted          += OnChanged;
            engine.Events.ItemStopped          += OnChanged;
        }
        /// <summary>
        /// The Close button can take focus only once the form is visible, so this runs after
        /// base.OnShown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus starts on Close, which is also the CancelButton, rather than on a read-only
            // text box.
            btnClose.Focus();
        }
        protected override void OnClosed(EventArgs e)
        {
            // Must detach every handler attached in OnLoad. Otherwise the engine keeps the closed
            // form alive and keeps calling into it.
            engine.Events.ItemProgressChanged -= OnProgressChanged;
            engine.Events.ItemChanged         -= OnChanged;
            engine.Events.ItemFailed          -= OnChanged;
            engine.Events.ItemFinished        -= OnChanged;
            engine.Events.ItemQueued          -= OnChanged;
            engine.Events.ItemStarted         -= OnChanged;
            engine.Events.ItemStopped         -= OnChanged;

            base.OnClosed(e);
        }

        /// <summary>
        /// FillTasks only appends rows, so callers other than OnLoad must clear lvTasks first.
        /// </summary>
        private void FillTasks()
        {
            var tasks = details.Tasks
                               .OrderBy(task => task.Name)
                               .Select(task => BuildItem(task));

            lvTasks.Items.AddRange(tasks.ToArray());
        }
        /// <summary>
        /// Tags are filled once from the load-time snapshot. Neither OnTick nor OnChanged refreshes
        /// them.
        /// </summary>
        private void FillTags()
        {
            foreach(var classification in details.Classifications)
            {
                // Entries with a null or empty value are left out. A classification whose values
                // are all empty still gets a group with no rows.
                var entries = classification.Entries.Where(entry => !String.IsNullOrEmpty(entry.Value))
                                                    .Select(entry => BuildItem(classification, entry));

                // The group must be added before the items are built. The Select above is lazy, so
                // lvTags.Groups[classification.Name] is looked up only at ToArray, after this Add.
                // Materializing the items earlier would leave their Group null.
                lvTags.Groups.Add(classification.Name, classification.Name);
                // Each classification's rows are appended after the previous one's, so groups and
                // items arrive in the snapshot's order.
                lvTags.Items.AddRange(entries.ToArray());
            }
        }

        /// <summary>
        /// Subitems follow the lvTasks column order of name, priority and state. Tag keeps the
        /// TaskInfo behind the row.
        /// </summary>
        private ListViewItem BuildItem(TaskInfo task)
        {
            var name        = task.Name;
            var priority    = task.Priority.ToString();
            var status      = task.Status.ToString();

            return new ListViewItem(new [] { name, priority, status }) { Tag = task };
        }
        /// <summary>
        /// The group is found by the classification name, which FillTags registered as the group
        /// key just before.
        /// </summary>
        private ListViewItem BuildItem(Classification classification, ClassificationEntry entry)
        {
            var key     = entry.Key;
            var value   = entry.Value;

            return new ListViewItem(new [] { key, value })
            {
                Group   = lvTags.Groups[classification.Name],
                Tag     = entry
            };
        }
        /// <summary>
        /// Subitems match the lvSources columns of name, provider, size in MB and status. Tag keeps
        /// the Resource from the snapshot the row was built from.
        /// </summary>
        private ListViewItem BuildItem(Resource resource)
        {
            var name        = resource.Name;
            var provider    = details.GetProviderFor(resource).Name;
            var size        = resource.Size.ToString(DataSizeFormat.Megabytes);
            var status      = resource.Status.ToString();

            return new ListViewItem(new [] { name, provider, size, status }) { Tag = resource };
        }

        /// <summary>
        /// Replaces the snapshot every 500 ms. item moves to the latest entry so the next query
        /// uses it, and a null result keeps the previous item and snapshot. Refresh needs the previous snapshot
        /// to compare against, so it runs only when one existed.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            // The previous snapshot is captured before the query so Refresh can diff the two.
            var old = details;

            var current = engine.GetDetails(item);

            if(current != null)
            {
                details = current;
                item = details.Entry;
            }

            // If GetDetails returned null, old and details are the same object. Refresh then finds
            // no list changes and only rewrites size and status.
            if(old != null)
            {
                Refresh(old);
                // The speed chart redraws on every tick, even when nothing else changed.
                ucSpeed.Update();
            }
        }

        /// <summary>
        /// The handler updates controls, so it goes through the Invoke mode of the synchronizer
        /// aspect.
        /// </summary>
        [MethodSynchronizer(MethodSynchronizerMode.Invoke)]
        private void OnChanged(object sender, EntryEventArgs e)
        {
            // The engine raises events for every entry, so events for other entries are ignored.
            if(!e.Target.Equals(details.Entry))
            {
                return;
            }

            var old = details;

            // Unlike OnTick, item is not updated here.
            details = engine.GetDetails((DownloadEntry)e.Target) ?? old;

            // Example: if the event's entry is no longer found, details falls back to old, so both
            // resources and tasks compare equal and neither list is rebuilt.
            Refresh(old);
        }
        [MethodSynchronizer(MethodSynchronizerMode.Invoke)]
        private void OnProgressChanged(object sender, DownloadEntryProgressEventArgs e)
        {
            // This uses the same entry filter as OnChanged. Events for other downloads end here.
            if(!e.Target.Equals(details.Entry))
            {
                return;
            }
            // Progress goes straight from the event to the text box without fetching details
            // again. RefreshMetadata leaves this box alone.
            tbProgress.Text = e.Progress.Value.ToString(DataSizeFormat.Megabytes);
        }

        /// <summary>
        /// The order is metadata, then resources, then tasks. Both list steps need old, and that
        /// snapshot must differ from details for anything to rebuild.
        /// </summary>
        private void Refresh(DownloadEntryDetails old)
        {
            RefreshMetadata();
            RefreshResources(old);
            RefreshTasks(old);
        }
        /// <summary>
        /// Progress is left out here, so OnProgressChanged is the only writer after load.
        /// </summary>
        private void RefreshMetadata()
        {
            tbSize.Text   = details.Entry.Size.ToString(DataSizeFormat.Megabytes);
            tbStatus.Text = details.Entry.Status.ToString();
        }
        private void RefreshResources(DownloadEntryDetails old)
        {
            // Both sides are sorted by location text so a change in order alone does not count as
            // a change. The list itself is rebuilt in the engine's order, and Clear drops any
            // selection.
            var prev = old.Entry.Resources.OrderBy(x => x.Location.ToString()).ToArray();
            var cur = details.Entry.Resources.OrderBy(x => x.Location.ToString()).ToArray();

            // Example: resources [B, A] before and [A, B] after sort to the same array, so no
            // rebuild happens. If one resource's status changes, the whole list is cleared and
            // refilled.
            if(prev.Length != cur.Length || !prev.SequenceEqual(cur, new ResourceComparer()))
            {
                var sources = details.Entry.Resources
                                 .Select(source => BuildItem(source));

                lvSources.Items.Clear();
                lvSources.Items.AddRange(sources.ToArray());
            }
        }
        private void RefreshTasks(DownloadEntryDetails old)
        {
            // Tasks are compared in Id order, but FillTasks shows them ordered by name.
            var prev = old.Tasks.OrderBy(x => x.Id).ToArray();
            var cur = details.Tasks.OrderBy(x => x.Id).ToArray();

            // A change in Id, Name, Priority or Status, or a different task count, rebuilds the
            // list.
            if(prev.Length != cur.Length || !prev.SequenceEqual(cur, new TaskInfoComparer()))
            {
                // The list is cleared first because FillTasks appends to it.
                lvTasks.Items.Clear();
                FillTasks();
            }
        }

        /// <summary>
        /// Equality across provider, name, size, location and status. Location alone drives the
        /// hash, which stays consistent because equal resources share a location.
        /// </summary>
        private sealed class ResourceComparer : IEqualityComparer<Resource>
        {
            /// <summary>
            /// Two nulls count as equal, and a null against a non-null counts as unequal.
            /// </summary>
            public bool Equals(Resource x, Resource y)
            {
                if(x == null && y == null)
                {
                    return true;
                }

                return x != null && y != null
                    && x.Provider == y.Provider
                    && x.Name == y.Name
                    && x.Size.Equals(y.Size)
                    && x.Location == y.Location
                    && x.Status == y.Status;
            }
            public int GetHashCode(Resource obj)
            {
                return obj.Location.GetHashCode();
            }
        }
        private sealed class TaskInfoComparer : IEqualityComparer<TaskInfo>
        {
            /// <summary>
            /// Two nulls count as equal. Otherwise all four fields must match.
            /// </summary>
            public bool Equals(TaskInfo x, TaskInfo y)
            {
                if(x == null && y == null)
                {
                    return true;
                }

                return x != null && y != null
                    && x.Id == y.Id
                    && x.Name == y.Name
                    && x.Priority == y.Priority
                    && x.Status == y.Status;
            }
            public int GetHashCode(TaskInfo obj)
            {
                // Hashing by Id stays consistent with Equals, which requires equal Ids.
                return obj.Id.GetHashCode();
            }
        }

        /// <summary>
        /// The timer and context menu were created with components, so disposing it also stops the
        /// refresh ticks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code behind Form Designer

        /// <summary>
        /// The timer is a local here and is owned only by components. Tick starts OnTick every 500
        /// ms once the message loop runs, and btnClose doubles as the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.GroupBox gbBasic;
            System.Windows.Forms.Label lblOrigin;
            System.Windows.Forms.Label lblStatus;
            System.Windows.Forms.Label lblProgress;
            System.Windows.Forms.Label lblSize;
            System.Windows.Forms.Label lblName;
            System.Windows.Forms.Label lblIdentifier;
            System.Windows.Forms.ColumnHeader chProvider;
            System.Windows.Forms.TabControl tcDetails;
            System.Windows.Forms.TabPage tpSources;
            System.Windows.Forms.ColumnHeader chSize;
            System.Windows.Forms.ColumnHeader chStatus;
            System.Windows.Forms.ToolStripSeparator ctxSourcesSep01;
            System.Windows.Forms.ColumnHeader chTaskPriority;
            System.Windows.Forms.TabPage tpTags;
            System.Windows.Forms.ColumnHeader chTagName;
            System.Windows.Forms.TabPage tpSpeed;
            System.Windows.Forms.Panel pnlSpeed;
            System.Windows.Forms.Timer tmrRefresh;
            this.tbOrigin = new System.Windows.Forms.TextBox();
            this.tbStatus = new System.Windows.Forms.TextBox();
            this.tbProgress = new System.Windows.Forms.TextBox();
            this.tbSize = new System.Windows.Forms.TextBox();
            this.tbIdentifier = new System.Windows.Forms.TextBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lvSources = new Draridex.Commons.Forms.FlickerlessListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.ctxSources = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxSourcesEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSourcesDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSourcesOpenInBrowser = new System.Windows.Forms.ToolStripMenuItem();
            this.tpTasks = new System.Windows.Forms.TabPage();
            this.lvTasks = new Draridex.Commons.Forms.FlickerlessListView();
            this.chTaskName = new System.Windows.Forms.ColumnHeader();
            this.chTaskState = new System.Windows.Forms.ColumnHeader();
            this.lvTags = new Draridex.Commons.Forms.FlickerlessListView();
            this.chTagValue = new System.Windows.Forms.ColumnHeader();
            this.ucSpeed = new SpeedRateControl();
            this.btnClose = new System.Windows.Forms.Button();
            gbBasic = new System.Windows.Forms.GroupBox();
            lblOrigin = new System.Windows.Forms.Label();
            lblStatus = new System.Windows.Forms.Label();
            lblProgress = new System.Windows.Forms.Label();
            lblSize = new System.Windows.Forms.Label();
            lblName = new System.Windows.Forms.Label();
            lblIdentifier = new System.Windows.Forms.Label();
            chProvider = new System.Windows.Forms.ColumnHeader();
            tcDetails = new System.Windows.Forms.TabControl();
            tpSources = new System.Windows.Forms.TabPage();
            chSize = new System.Windows.Forms.ColumnHeader();
            chStatus = new System.Windows.Forms.ColumnHeader();
            ctxSourcesSep01 = new System.Windows.Forms.ToolStripSeparator();
            chTaskPriority = new System.Windows.Forms.ColumnHeader();
            tpTags = new System.Windows.Forms.TabPage();
            chTagName = new System.Windows.Forms.ColumnHeader();
            tpSpeed = new System.Windows.Forms.TabPage();
            pnlSpeed = new System.Windows.Forms.Panel();
            tmrRefresh = new System.Windows.Forms.Timer(this.components);
            gbBasic.SuspendLayout();
            tcDetails.SuspendLayout();
            tpSources.SuspendLayout();
            this.ctxSources.SuspendLayout();
            this.tpTasks.SuspendLayout();
            tpTags.SuspendLayout();
            tpSpeed.SuspendLayout();
            pnlSpeed.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbBasic
            // 
            gbBasic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbBasic.Controls.Add(this.tbOrigin);
            gbBasic.Controls.Add(lblOrigin);
            gbBasic.Controls.Add(this.tbStatus);
            gbBasic.Controls.Add(lblStatus);
            gbBasic.Controls.Add(lblProgress);
            gbBasic.Controls.Add(this.tbProgress);
            gbBasic.Controls.Add(lblSize);
            gbBasic.Controls.Add(this.tbSize);
            gbBasic.Controls.Add(lblName);
            gbBasic.Controls.Add(lblIdentifier);
            gbBasic.Controls.Add(this.tbIdentifier);
            gbBasic.Controls.Add(this.tbName);
            gbBasic.Location = new System.Drawing.Point(7, 7);
            gbBasic.Name = "gbBasic";
            gbBasic.Size = new System.Drawing.Size(480, 100);
            gbBasic.TabIndex = 0;
            gbBasic.TabStop = false;
            gbBasic.Text = "Basic information";
            // 
            // tbOrigin
            // 
            this.tbOrigin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbOrigin.Location = new System.Drawing.Point(331, 19);
            this.tbOrigin.Name = "tbOrigin";
            this.tbOrigin.ReadOnly = true;
            this.tbOrigin.Size = new System.Drawing.Size(142, 20);
            this.tbOrigin.TabIndex = 3;
            // 
            // lblOrigin
            // 
            lblOrigin.AutoSize = true;
            lblOrigin.Location = new System.Drawing.Point(285, 22);
            lblOrigin.Name = "lblOrigin";
            lblOrigin.Size = new System.Drawing.Size(37, 13);
            lblOrigin.TabIndex = 2;
            lblOrigin.Text = "Origin:";
            // 
            // tbStatus
            // 
            this.tbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbStatus.Location = new System.Drawing.Point(331, 71);
            this.tbStatus.Name = "tbStatus";
            this.tbStatus.ReadOnly = true;
            this.tbStatus.Size = new System.Drawing.Size(143, 20);
            this.tbStatus.TabIndex = 11;
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Location = new System.Drawing.Point(285, 74);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(40, 13);
            lblStatus.TabIndex = 10;
            lblStatus.Text = "Status:";
            // 
            // lblProgress
            // 
            lblProgress.AutoSize = true;
            lblProgress.Location = new System.Drawing.Point(138, 74);
            lblProgress.Name = "lblProgress";
            lblProgress.Size = new System.Drawing.Size(51, 13);
            lblProgress.TabIndex = 8;
            lblProgress.Text = "Progress:";
            // 
            // tbProgress
            // 
            this.tbProgress.Location = new System.Drawing.Point(195, 71);
            this.tbProgress.Name = "tbProgress";
            this.tbProgress.ReadOnly = true;
            this.tbProgress.Size = new System.Drawing.Size(84, 20);
            this.tbProgress.TabIndex = 9;
            this.tbProgress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblSize
            // 
            lblSize.AutoSize = true;
            lblSize.Location = new System.Drawing.Point(6, 74);
            lblSize.Name = "lblSize";
            lblSize.Size = new System.Drawing.Size(30, 13);
            lblSize.TabIndex = 6;
            lblSize.Text = "Size:";
            // 
            // tbSize
            // 
            this.tbSize.Location = new System.Drawing.Point(62, 71);
            this.tbSize.Name = "tbSize";
            this.tbSize.ReadOnly = true;
            this.tbSize.Size = new System.Drawing.Size(70, 20);
            this.tbSize.TabIndex = 7;
            this.tbSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new System.Drawing.Point(6, 48);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(38, 13);
            lblName.TabIndex = 4;
            lblName.Text = "Name:";
            // 
            // lblIdentifier
            // 
            lblIdentifier.AutoSize = true;
            lblIdentifier.Location = new System.Drawing.Point(6, 22);
            lblIdentifier.Name = "lblIdentifier";
            lblIdentifier.Size = new System.Drawing.Size(50, 13);
            lblIdentifier.TabIndex = 0;
            lblIdentifier.Text = "Identifier:";
            // 
            // tbIdentifier
            // 
            this.tbIdentifier.Location = new System.Drawing.Point(62, 19);
            this.tbIdentifier.Name = "tbIdentifier";
            this.tbIdentifier.ReadOnly = true;
            this.tbIdentifier.Size = new System.Drawing.Size(217, 20);
            this.tbIdentifier.TabIndex = 1;
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.Location = new System.Drawing.Point(62, 45);
            this.tbName.Name = "tbName";
            this.tbName.ReadOnly = true;
            this.tbName.Size = new System.Drawing.Size(412, 20);
            this.tbName.TabIndex = 5;
            // 
            // chProvider
            // 
            chProvider.Text = "Provider";
            chProvider.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            chProvider.Width = 100;
            // 
            // tcDetails
            // 
            tcDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            tcDetails.Controls.Add(tpSources);
            tcDetails.Controls.Add(this.tpTasks);
            tcDetails.Controls.Add(tpTags);
            tcDetails.Controls.Add(tpSpeed);
            tcDetails.Location = new System.Drawing.Point(7, 113);
            tcDetails.Name = "tcDetails";
            tcDetails.SelectedIndex = 0;
            tcDetails.Size = new System.Drawing.Size(480, 173);
            tcDetails.TabIndex = 1;
            // 
            // tpSources
            // 
            tpSources.Controls.Add(this.lvSources);
            tpSources.Location = new System.Drawing.Point(4, 22);
            tpSources.Name = "tpSources";
            tpSources.Padding = new System.Windows.Forms.Padding(3);
            tpSources.Size = new System.Drawing.Size(472, 147);
            tpSources.TabIndex = 0;
            tpSources.Text = "Sources";
            tpSources.UseVisualStyleBackColor = true;
            // 
            // lvSources
            // 
            this.lvSources.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvSources.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            chProvider,
            chSize,
            chStatus});
            this.lvSources.ContextMenuStrip = this.ctxSources;
            this.lvSources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvSources.FullRowSelect = true;
            this.lvSources.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvSources.HideSelection = false;
            this.lvSources.Location = new System.Drawing.Point(3, 3);
            this.lvSources.Name = "lvSources";
            this.lvSources.Size = new System.Drawing.Size(466, 141);
            this.lvSources.TabIndex = 0;
            this.lvSources.UseCompatibleStateImageBehavior = false;
            this.lvSources.View = System.Windows.Forms.View.Details;
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 190;
            // 
            // chSize
            // 
            chSize.Text = "Size [MB]";
            chSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            chSize.Width = 80;
            // 
            // chStatus
            // 
            chStatus.Text = "Status";
            chStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            chStatus.Width = 70;
            // 
            // ctxSources
            // 
            this.ctxSources.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxSourcesEnable,
            this.ctxSourcesDisable,
            ctxSourcesSep01,
            this.ctxSourcesOpenInBrowser});
            this.ctxSources.Name = "ctxSources";
            this.ctxSources.Size = new System.Drawing.Size(171, 76);
            // 
            // ctxSourcesEnable
            // 
            this.ctxSourcesEnable.Name = "ctxSourcesEnable";
            this.ctxSourcesEnable.Size = new System.Drawing.Size(170, 22);
            this.ctxSourcesEnable.Text = "Enable";
            // 
            // ctxSourcesDisable
            // 
            this.ctxSourcesDisable.Name = "ctxSourcesDisable";
            this.ctxSourcesDisable.Size = new System.Drawing.Size(170, 22);
            this.ctxSourcesDisable.Text = "Disable";
            // 
            // ctxSourcesSep01
            // 
            ctxSourcesSep01.Name = "ctxSourcesSep01";
            ctxSourcesSep01.Size = new System.Drawing.Size(167, 6);
            // 
            // ctxSourcesOpenInBrowser
            // 
            this.ctxSourcesOpenInBrowser.Name = "ctxSourcesOpenInBrowser";
            this.ctxSourcesOpenInBrowser.Size = new System.Drawing.Size(170, 22);
            this.ctxSourcesOpenInBrowser.Text = "Open in browser...";
            // 
            // tpTasks
            // 
            this.tpTasks.Controls.Add(this.lvTasks);
            this.tpTasks.Location = new System.Drawing.Point(4, 22);
            this.tpTasks.Name = "tpTasks";
            this.tpTasks.Padding = new System.Windows.Forms.Padding(3);
            this.tpTasks.Size = new System.Drawing.Size(472, 147);
            this.tpTasks.TabIndex = 2;
            this.tpTasks.Text = "Tasks";
            this.tpTasks.UseVisualStyleBackColor = true;
            // 
            // lvTasks
            // 
            this.lvTasks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvTasks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chTaskName,
            chTaskPriority,
            this.chTaskState});
            this.lvTasks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvTasks.FullRowSelect = true;
            this.lvTasks.HideSelection = false;
            this.lvTasks.Location = new System.Drawing.Point(3, 3);
            this.lvTasks.MultiSelect = false;
            this.lvTasks.Name = "lvTasks";
            this.lvTasks.Size = new System.Drawing.Size(466, 141);
            this.lvTasks.TabIndex = 0;
            this.lvTasks.UseCompatibleStateImageBehavior = false;
            this.lvTasks.View = System.Windows.Forms.View.Details;
            // 
            // chTaskName
            // 
            this.chTaskName.Text = "Name";
            this.chTaskName.Width = 260;
            // 
            // chTaskPriority
            // 
            chTaskPriority.Text = "Priority";
            chTaskPriority.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            chTaskPriority.Width = 80;
            // 
            // chTaskState
            // 
            this.chTaskState.Text = "State";
            this.chTaskState.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.chTaskState.Width = 100;
            // 
            // tpTags
            // 
            tpTags.Controls.Add(this.lvTags);
            tpTags.Location = new System.Drawing.Point(4, 22);
            tpTags.Name = "tpTags";
            tpTags.Padding = new System.Windows.Forms.Padding(3);
            tpTags.Size = new System.Drawing.Size(472, 147);
            tpTags.TabIndex = 1;
            tpTags.Text = "Tags";
            tpTags.UseVisualStyleBackColor = true;
            // 
            // lvTags
            // 
            this.lvTags.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvTags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            chTagName,
            this.chTagValue});
            this.lvTags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvTags.FullRowSelect = true;
            this.lvTags.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvTags.HideSelection = false;
            this.lvTags.Location = new System.Drawing.Point(3, 3);
            this.lvTags.MultiSelect = false;
            this.lvTags.Name = "lvTags";
            this.lvTags.Size = new System.Drawing.Size(466, 141);
            this.lvTags.TabIndex = 0;
            this.lvTags.UseCompatibleStateImageBehavior = false;
            this.lvTags.View = System.Windows.Forms.View.Details;
            // 
            // chTagName
            // 
            chTagName.Text = "Name";
            chTagName.Width = 100;
            // 
            // chTagValue
            // 
            this.chTagValue.Text = "Value";
            this.chTagValue.Width = 340;
            // 
            // tpSpeed
            // 
            tpSpeed.Controls.Add(pnlSpeed);
            tpSpeed.Location = new System.Drawing.Point(4, 22);
            tpSpeed.Name = "tpSpeed";
            tpSpeed.Padding = new System.Windows.Forms.Padding(3);
            tpSpeed.Size = new System.Drawing.Size(472, 147);
            tpSpeed.TabIndex = 3;
            tpSpeed.Text = "Speed";
            tpSpeed.UseVisualStyleBackColor = true;
            // 
            // pnlSpeed
            // 
            pnlSpeed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnlSpeed.Controls.Add(this.ucSpeed);
            pnlSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlSpeed.Location = new System.Drawing.Point(3, 3);
            pnlSpeed.Name = "pnlSpeed";
            pnlSpeed.Size = new System.Drawing.Size(466, 141);
            pnlSpeed.TabIndex = 1;
            // 
            // ucSpeed
            // 
            this.ucSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSpeed.Location = new System.Drawing.Point(0, 0);
            this.ucSpeed.Name = "ucSpeed";
            this.ucSpeed.Size = new System.Drawing.Size(464, 139);
            this.ucSpeed.TabIndex = 0;
            // 
            // tmrRefresh
            // 
            tmrRefresh.Enabled = true;
            tmrRefresh.Interval = 500;
            tmrRefresh.Tick += new System.EventHandler(this.OnTick);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(412, 292);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // ItemDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(494, 322);
            this.Controls.Add(tcDetails);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(gbBasic);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(510, 360);
            this.Name = "ItemDetailsForm";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Details";
            gbBasic.ResumeLayout(false);
            gbBasic.PerformLayout();
            tcDetails.ResumeLayout(false);
            tpSources.ResumeLayout(false);
            this.ctxSources.ResumeLayout(false);
            this.tpTasks.ResumeLayout(false);
            tpTags.ResumeLayout(false);
            tpSpeed.ResumeLayout(false);
            pnlSpeed.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// This container owns the refresh timer and the sources context menu. Dispose(bool)
        /// releases both through it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Draridex.Commons.Forms.FlickerlessListView lvSources;
        private System.Windows.Forms.ColumnHeader chName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.TextBox tbSize;
        /// <summary>
        /// Set in OnLoad and afterwards only by OnProgressChanged.
        /// </summary>
        private System.Windows.Forms.TextBox tbProgress;
        private System.Windows.Forms.TextBox tbStatus;
        private System.Windows.Forms.TextBox tbIdentifier;
        /// <summary>
        /// Its DialogResult is OK and the form uses it as CancelButton, so pressing Escape closes
        /// the form the same way a click does.
        /// </summary>
        private System.Windows.Forms.Button btnClose;
        /// <summary>
        /// Rows are grouped by classification name. It is filled once by FillTags.
        /// </summary>
        private Draridex.Commons.Forms.FlickerlessListView lvTags;
        private System.Windows.Forms.ColumnHeader chTagValue;
        private System.Windows.Forms.TextBox tbOrigin;
        private System.Windows.Forms.TabPage tpTasks;
        private Draridex.Commons.Forms.FlickerlessListView lvTasks;
        private System.Windows.Forms.ColumnHeader chTaskName;
        private System.Windows.Forms.ColumnHeader chTaskState;
        /// <summary>
        /// Initialized in the constructor with only this entry's Id, after InitializeComponent has
        /// created it.
        /// </summary>
        private SpeedRateControl ucSpeed;
        /// <summary>
        /// Its three items are bound to commands in the constructor over the lvSources selection.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip ctxSources;
        private System.Windows.Forms.ToolStripMenuItem ctxSourcesEnable;
        private System.Windows.Forms.ToolStripMenuItem ctxSourcesDisable;
        private System.Windows.Forms.ToolStripMenuItem ctxSourcesOpenInBrowser;

        #endregion
    }
}
