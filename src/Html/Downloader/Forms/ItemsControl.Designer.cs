namespace Html.Downloader.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using MDownloader.Engine.Common;
    using Draridex.Commons;
    using Draridex.Commons.Aspects.WinForms.Synchronization;
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Extensions.Commands;
    using Draridex.Commons.Forms;

    public class ItemsControl : UserControl, IDownloadListView, IUploadListView
    {

        private Dictionary<string, ToolStripMenuItem> downloadCommands;

        private EventHandler<EntryEventArgs> downloadSelectionChanged;

        private EventHandler<DownloadEntryGroupEventArgs> downloadReordered;

        private Dictionary<string, ToolStripMenuItem> uploadCommands;

        private EventHandler<UploadEntryEventArgs> uploadSelectionChanged;

        private IDictionary<DownloadStatus, Color> colouring;

        private IContainer components;
        private FlickerlessListView lvDownload;
        private ColumnHeader chDownloadName;
        private ContextMenuStrip ctxDownload;
        private ToolStripMenuItem ctxDownloadOpen;
        private ToolStripMenuItem ctxDownloadOpenFolder;
        private ToolStripMenuItem ctxDownloadDetails;
        private ToolStripMenuItem ctxDownloadStart;
        private ToolStripMenuItem ctxDownloadStop;
        private ToolStripMenuItem ctxDownloadStartAll;
        private ToolStripMenuItem ctxDownloadStopAll;
        private ToolStripMenuItem ctxDownloadPriority;
        private ToolStripMenuItem ctxDownloadRename;
        private ToolStripMenuItem ctxDownloadMerge;
        private ToolStripMenuItem ctxDownloadShowLogs;
        private ToolStripMenuItem ctxDownloadCopyLink;
        private ToolStripMenuItem ctxDownloadOpenLinkInBrowser;
        private ToolStripMenuItem ctxDownloadRemove;
        private ToolStripMenuItem ctxDownloadRemoveSource;
        private ToolStripMenuItem ctxDownloadRemoveAllFinished;
        private FlickerlessListView lvUpload;
        private ColumnHeader chUploadName;
        private ContextMenuStrip ctxUpload;
        private ToolStripMenuItem ctxUploadNewTask;
        private ToolStripMenuItem ctxUploadStart;
        private ToolStripMenuItem ctxUploadStop;
        private ToolStripMenuItem ctxUploadRemove;
        private ToolStripMenuItem ctxUploadRemoveFinished;
        private ToolStripMenuItem ctxUploadDetails;
        private ToolStripMenuItem ctxDownloadOutputSaveAs;
        private ToolStripMenuItem ctxDownloadOutputClearProgress;
        private ToolStripMenuItem ctxDownloadOutputRelocateTo;

        public ItemsControl()
        {
            this.InitializeComponent();

            this.InitializeDownloadView();
            this.InitializeUploadView();
        }

        private void InitializeDownloadView()
        {
            this.lvDownload.Spring(this.chDownloadName);

            this.lvDownload.BindDefaultAction(this.ctxDownloadDetails);
            this.lvDownload.BindReorderer(this.OnDownloadReordered);

            /// Initialize image list for lvDownload
            this.lvDownload.SmallImageList = new ImageList();
            this.lvDownload.SmallImageList.Images.Add("PROTECTED", Html.Downloader.Properties.Resources.password_10);
            this.lvDownload.SmallImageList.Images.Add("SUSPECTED", Html.Downloader.Properties.Resources.warning_10);

            /// Initialize command list
            this.downloadCommands = new Dictionary<string, ToolStripMenuItem>();
            this.downloadCommands.Add("OPEN_FILE", this.ctxDownloadOpen);
            this.downloadCommands.Add("OPEN_FOLDER", this.ctxDownloadOpenFolder);
            this.downloadCommands.Add("SHOW_DETAILS", this.ctxDownloadDetails);
            this.downloadCommands.Add("SAVE_OUTPUT_AS", this.ctxDownloadOutputSaveAs);
            this.downloadCommands.Add("RELOCATE_OUTPUT_TO", this.ctxDownloadOutputRelocateTo);
            this.downloadCommands.Add("CLEAR_OUTPUT_PROGRESS", this.ctxDownloadOutputClearProgress);
            this.downloadCommands.Add("START", this.ctxDownloadStart);
            this.downloadCommands.Add("STOP", this.ctxDownloadStop);
            this.downloadCommands.Add("START_ALL", this.ctxDownloadStartAll);
            this.downloadCommands.Add("STOP_ALL", this.ctxDownloadStopAll);
            this.downloadCommands.Add("SET_PRIORITY", this.ctxDownloadPriority);
            this.downloadCommands.Add("RENAME", this.ctxDownloadRename);
            this.downloadCommands.Add("MERGE_TO", this.ctxDownloadMerge);
            this.downloadCommands.Add("COPY_LINK", this.ctxDownloadCopyLink);
            this.downloadCommands.Add("OPEN_LINK", this.ctxDownloadOpenLinkInBrowser);
            this.downloadCommands.Add("SHOW_LOGS", this.ctxDownloadShowLogs);
            this.downloadCommands.Add("REMOVE", this.ctxDownloadRemove);
            this.downloadCommands.Add("REMOVE_SOURCE", this.ctxDownloadRemoveSource);
            this.downloadCommands.Add("REMOVE_FINISHED", this.ctxDownloadRemoveAllFinished);

            /// Fixing colouring
            this.colouring = this.FixColouring(new Dictionary<DownloadStatus, Color>());

        }

        private void InitializeUploadView()
        {
            this.lvUpload.Spring(this.chUploadName);

            this.lvUpload.BindDefaultAction(this.ctxUploadDetails);

            this.uploadCommands = new Dictionary<string, ToolStripMenuItem>();
            this.uploadCommands.Add("CREATE_TASK", this.ctxUploadNewTask);
            this.uploadCommands.Add("SHOW_DETAILS", this.ctxUploadDetails);
            this.uploadCommands.Add("START", this.ctxUploadStart);
            this.uploadCommands.Add("STOP", this.ctxUploadStop);
            this.uploadCommands.Add("REMOVE", this.ctxUploadRemove);
            this.uploadCommands.Add("REMOVE_FINISHED", this.ctxUploadRemoveFinished);
        }

        private IDictionary<DownloadStatus, Color> FixColouring(IDictionary<DownloadStatus, Color> colouring)
        {
            if (!colouring.ContainsKey(DownloadStatus.Downloading))
            {
                colouring.Add(DownloadStatus.Downloading, Color.Empty);
            }

            if (!colouring.ContainsKey(DownloadStatus.Failed))
            {
                colouring.Add(DownloadStatus.Failed, Color.Empty);
            }

            if (!colouring.ContainsKey(DownloadStatus.Finished))
            {
                colouring.Add(DownloadStatus.Finished, Color.Empty);
            }

            if (!colouring.ContainsKey(DownloadStatus.Removed))
            {
                colouring.Add(DownloadStatus.Removed, Color.Empty);
            }

            if (!colouring.ContainsKey(DownloadStatus.Stopped))
            {
                colouring.Add(DownloadStatus.Stopped, Color.Empty);
            }

            if (!colouring.ContainsKey(DownloadStatus.Queued))
            {
                colouring.Add(DownloadStatus.Queued, Color.Empty);
            }

            return colouring;
        }

        private void OnDownloadSelectionChanged(object sender, EventArgs e)
        {
            this.OnDownloadSelectionChanged();
        }

        private void OnDownloadReordered(ListViewItem[] items)
        {
            this.OnDownloadReordered(this.lvDownload.GetAllValues<DownloadEntry>());
            this.OnDownloadSelectionChanged();
        }

        event EventHandler<EntryEventArgs> IDownloadListView.SelectionChanged
        {
            add
            {
                this.downloadSelectionChanged += value;
            }

            remove
            {
                this.downloadSelectionChanged -= value;
            }
        }

        event EventHandler<DownloadEntryGroupEventArgs> IDownloadListView.Reordered
        {
            add
            {
                this.downloadReordered += value;
            }

            remove
            {
                this.downloadReordered -= value;
            }
        }

        private void OnDownloadSelectionChanged(DownloadEntry entry)
        {
            if (this.downloadSelectionChanged != null)
            {
                this.downloadSelectionChanged(this, new EntryEventArgs(entry));
            }
        }

        private void OnDownloadReordered(DownloadEntry[] order)
        {
            if (this.downloadReordered != null)
            {
                this.downloadReordered(this, new DownloadEntryGroupEventArgs(order));
            }
        }

        private string GetImageFor(DownloadEntry entry)
        {
            if (entry.IsSuspectedBeingFake())
            {
                return "SUSPECTED";
            }

            if (entry.IsProtectedByPassword())
            {
                return "PROTECTED";
            }

            return string.Empty;
        }

        private string GetToolTipFor(DownloadEntry entry)
        {
            if (entry.IsSuspectedBeingFake())
            {
                return "The file can be faked.";
            }

            if (entry.IsProtectedByPassword())
            {
                return "The file is protected by password";
            }

            return string.Empty;
        }

        void IDownloadListView.AddItems(params DownloadEntry[] entries)
        {
            var items = from entry in (
                                    from entry in entries
                                    select new
                                    {
                                        entry,
                                        no = entry.Index.ToString()
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        link = e.entry.Name
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        status = e.entry.Status.ToString()
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        e.status,
                                        size = e.entry.Size.ToString()
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        e.status,
                                        e.size,
                                        progress = e.entry.Progress.ToString()
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        e.status,
                                        e.size,
                                        e.progress,
                                        speed = e.entry.Speed.ToString(SpeedFormat.KilobytesPerSecond)
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        e.status,
                                        e.size,
                                        e.progress,
                                        e.speed,
                                        estimate = string.Empty
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        e.status,
                                        e.size,
                                        e.progress,
                                        e.speed,
                                        e.estimate,
                                        color = this.colouring[e.entry.Status]
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        e.status,
                                        e.size,
                                        e.progress,
                                        e.speed,
                                        e.estimate,
                                        e.color,
                                        image = this.GetImageFor(e.entry)
                                    }).Select(e => new
                                    {
                                        e.entry,
                                        e.no,
                                        e.link,
                                        e.status,
                                        e.size,
                                        e.progress,
                                        e.speed,
                                        e.estimate,
                                        e.color,
                                        e.image,
                                        tooltip = this.GetToolTipFor(e.entry)
                                    })
                        select new ListViewItem(new string[]
                        {
                            string.Empty, entry.no, entry.link, entry.status, entry.size, entry.progress, entry.speed, entry.estimate
                        })
                        {
                            ImageKey = entry.image, ToolTipText = entry.tooltip, BackColor = entry.color,
                            Group = this.lvDownload.Groups.OfType<ListViewGroup>().FirstOrDefault(x => x.Tag.Equals(entry.entry.Status)),
                            Tag = entry.entry
                        };

            this.lvDownload.BeginUpdate();
            this.lvDownload.Items.AddRange(items.ToArray());
            this.lvDownload.EndUpdate();

            if (entries.Length > 0)
            {
                this.OnDownloadSelectionChanged();
            }
        }

        void IDownloadListView.UpdateItems(DownloadEntryUpdate update, params DownloadEntry[] entries)
        {
            if (entries.Length == 0)
            {
                return;
            }

            var actions = new List<Action>();

            var items = from original in this.lvDownload.GetAllItems()
                        join future in entries on original.Tag equals future
                        select new
                        {
                            Item = original,
                            Entry = Stamp.Best<DownloadEntry, DateTime>(new[] { future, (DownloadEntry)original.Tag })
                        };

            foreach (var current in items.ToArray())
            {
                /// Prepare update
                var cimage = current.Item.ImageKey;
                var ctooltip = current.Item.ToolTipText;
                var ccolor = current.Item.BackColor;

                var scolor = this.colouring[current.Entry.Status];
                var simage = this.GetImageFor(current.Entry);
                var stooltip = this.GetToolTipFor(current.Entry);

                if (ccolor == SystemColors.Window) { ccolor = Color.Empty; }

                /// Update status indepedently
                if (cimage != simage) { actions.Add(() => current.Item.ImageKey = simage); }
                if (ctooltip != stooltip) { actions.Add(() => current.Item.ToolTipText = stooltip); }
                if (ccolor != scolor) { actions.Add(() => current.Item.BackColor = scolor); }

                /// Update index
                if ((update & DownloadEntryUpdate.Index) != 0)
                {
                    actions.Add(() => current.Item.SubItems[1].Text = current.Entry.Index.ToString());
                }

                /// Update name
                if ((update & DownloadEntryUpdate.Name) != 0 && current.Item.SubItems[2].Text != current.Entry.Name)
                {
                    actions.Add(() => current.Item.SubItems[2].Text = current.Entry.Name);
                }

                /// Update status
                if ((update & DownloadEntryUpdate.Status) != 0 && current.Item.SubItems[3].Text != current.Entry.Status.ToString())
                {
                    actions.Add(() => current.Item.SubItems[3].Text = current.Entry.Status.ToString());

                    var statusGroup = this.lvDownload.Groups.OfType<ListViewGroup>().FirstOrDefault(x => x.Tag.Equals(current.Entry.Status));

                    if (!object.ReferenceEquals(current.Item.Group, statusGroup))
                    {
                        actions.Add(() => current.Item.Group = statusGroup);
                    }
                }

                /// Update size
                if ((update & DownloadEntryUpdate.Size) != 0 && current.Item.SubItems[4].Text != current.Entry.Size.ToString())
                {
                    actions.Add(() => current.Item.SubItems[4].Text = current.Entry.Size.ToString());
                }

                /// Update progress
                if ((update & DownloadEntryUpdate.Progress) != 0 && current.Item.SubItems[5].Text != current.Entry.Progress.ToString())
                {
                    actions.Add(() => current.Item.SubItems[5].Text = current.Entry.Progress.ToString());
                }

                /// Update speed
                if ((update & DownloadEntryUpdate.Speed) != 0 && current.Item.SubItems[6].Text != current.Entry.Speed.ToString())
                {
                    actions.Add(() => current.Item.SubItems[6].Text = current.Entry.Speed.ToString());
                }

                /// Update estimation
                if ((update & DownloadEntryUpdate.Estimation) != 0 && current.Item.SubItems[7].Text != current.Entry.Estimate.ToString())
                {
                    actions.Add(() => current.Item.SubItems[7].Text = current.Entry.Estimate.ToString());
                }

                /// Synchronize tag: messy - will be scanned by selection changed event handler
                current.Item.Tag = current.Entry;
            }

            /// The ListView seems continuing its work-on-message job even when the mouse hovered away
            /// and it needs a wait until items finished to use...
            if (actions.Count > 0)
            {
                this.lvDownload.BeginUpdate();
                actions.ForEach(x => x.Invoke());
                this.lvDownload.EndUpdate();
            }

            if (entries.Length > 0)
            {
                this.OnDownloadSelectionChanged();
            }
        }

        void IDownloadListView.RemoveItems(params DownloadEntry[] entries)
        {
            var items = from item in this.lvDownload.GetAllItems()
                        join entry in entries on item.Tag equals entry
                        select item;

            this.lvDownload.SuspendLayout();

            foreach (var item in items.ToArray())
            {
                item.Remove();
            }

            this.lvDownload.ResumeLayout();

            if (entries.Length > 0)
            {
                this.OnDownloadSelectionChanged();
            }
        }

        void IDownloadListView.RegisterCommand(string name, ICommand command)
        {
            if (this.downloadCommands.ContainsKey(name))
            {
                this.ctxDownload.Bind(this.lvDownload.ToSelector(), this.downloadCommands[name], command);
            }
        }

        void IDownloadListView.RegisterCommand(string name, ICommandBuilder<ContextMenuStrip, ToolStripItem> builder)
        {
            if (this.downloadCommands.ContainsKey(name))
            {
                this.ctxDownload.Bind(this.lvDownload.ToSelector(), this.downloadCommands[name], builder);
            }
        }

        [MethodSynchronizer]
        void IDownloadListView.RegisterColouring(IDictionary<DownloadStatus, Color> colouring)
        {
            this.colouring = this.FixColouring(colouring);

            (this as IDownloadListView).UpdateItems(DownloadEntryUpdate.None, this.lvDownload.GetAllValues<DownloadEntry>());
        }

        void IDownloadListView.SetGroups(GroupDescription[] groups)
        {
            var items = from item in groups 
                        select new ListViewGroup(item.Id.ToString(), item.Name) {
                            Tag = item.Id, 
                            HeaderAlignment = HorizontalAlignment.Left 
                        };

            this.lvDownload.Groups.Clear();
            this.lvDownload.Groups.AddRange(items.ToArray());

            foreach (var item in this.lvDownload.GetAllItems())
            {
                item.Group = null;
            }
        }

        void IDownloadListView.SetGroup(DownloadEntry entry, GroupDescription group)
        {
            var items = from item in this.lvDownload.GetAllItems() where item.Tag.Equals(entry) select item;

            foreach (var item in items)
            {
                item.Group = this.lvDownload.Groups[group.Id.ToString()];
            }
        }

        private void OnDownloadSelectionChanged()
        {
            ListViewItem item = null;

            if (this.lvDownload.SelectedIndices.Count > 0)
            {
                item = this.lvDownload.SelectedItems[0];
            }

            var value = item != null ? item.Tag : null;

            this.OnDownloadSelectionChanged((DownloadEntry)value);
        }

        event EventHandler<UploadEntryEventArgs> IUploadListView.SelectionChanged
        {

            add
            {
                this.uploadSelectionChanged += value;
            }

            remove
            {
                this.uploadSelectionChanged -= value;
            }
        }

        private void OnUploadSelectionChanged(UploadEntry entry)
        {
            if (this.uploadSelectionChanged != null)
            {
                this.uploadSelectionChanged(this, new UploadEntryEventArgs(entry));
            }
        }

        void IUploadListView.AddItems(params UploadEntry[] entries)
        {
            var items = from entry in (
                                        from entry in entries
                                        select new
                                        {
                                            entry,
                                            link = entry.Name
                                        }).Select(e => new
                                        {
                                            e.entry,
                                            e.link,
                                            status = e.entry.Status.ToString()
                                        }).Select(e => new
                                        {
                                            e.entry,
                                            e.link,
                                            e.status,
                                            size = e.entry.Size.ToString()
                                        }).Select(e => new
                                        {
                                            e.entry,
                                            e.link,
                                            e.status,
                                            e.size,
                                            progress = e.entry.Progress.ToPercent()
                                        }).Select(e => new
                                        {
                                            e.entry,
                                            e.link,
                                            e.status,
                                            e.size,
                                            e.progress,
                                            speed = e.entry.Speed.ToString()
                                        }).Select(e => new
                                        {
                                            e.entry,
                                            e.link,
                                            e.status,
                                            e.size,
                                            e.progress,
                                            e.speed,
                                            estimate = e.entry.Estimate.ToString()
                                        })
                         select new ListViewItem(new string[]
                        {
                            entry.link, entry.status, entry.size, entry.progress, entry.speed, entry.estimate
                        }) { Tag = entry.entry };

            this.lvUpload.SuspendLayout();
            this.lvUpload.Items.AddRange(items.ToArray());
            this.lvUpload.ResumeLayout();
        }

        void IUploadListView.UpdateItems(UploadEntryUpdate update, params UploadEntry[] entries)
        {
            var items = from original in this.lvUpload.GetAllItems()
                        join future in entries on original.Tag equals future
                        select new
                        {
                            Item = original,
                            Entry = future
                        };

            this.lvUpload.SuspendLayout();

            foreach (var current in items.ToArray())
            {
                if ((update & UploadEntryUpdate.Name) != 0)
                {
                    current.Item.SubItems[0].Text = current.Entry.Name;
                }

                if ((update & UploadEntryUpdate.Status) != 0)
                {
                    current.Item.SubItems[1].Text = current.Entry.Status.ToString();
                }

                if ((update & UploadEntryUpdate.Size) != 0)
                {
                    current.Item.SubItems[2].Text = current.Entry.Size.ToString();
                }

                if ((update & UploadEntryUpdate.Progress) != 0)
                {
                    current.Item.SubItems[3].Text = current.Entry.Progress.ToPercent();
                }

                if ((update & UploadEntryUpdate.Speed) != 0)
                {
                    current.Item.SubItems[4].Text = current.Entry.Speed.ToString();
                }

                if ((update & UploadEntryUpdate.Estimation) != 0)
                {
                    current.Item.SubItems[5].Text = current.Entry.Estimate.ToString();
                }

                if (current.Entry.Status != UploadStatus.Working)
                {
                    current.Item.SubItems[4].Text = Speed.Zero.ToString(SpeedFormat.KilobytesPerSecond);
                    current.Item.SubItems[5].Text = string.Empty;
                }

                current.Item.Tag = current.Entry;
            }

            this.lvUpload.ResumeLayout();
        }

        void IUploadListView.RemoveItems(params UploadEntry[] entries)
        {
            var items = from item in this.lvUpload.GetAllItems()
                        join entry in entries on item.Tag equals entry
                        select item;

            this.lvUpload.SuspendLayout();

            foreach (var item in items.ToArray())
            {
                item.Remove();
            }

            this.lvUpload.ResumeLayout();
        }

        void IUploadListView.RegisterCommand(string name, ICommand command)
        {
            if (this.uploadCommands.ContainsKey(name))
            {
                this.ctxUpload.Bind(this.lvUpload.ToSelector(), this.uploadCommands[name], command);
            }
        }

        void IUploadListView.RegisterCommand(string name, ICommandBuilder<ContextMenuStrip, ToolStripItem> builder)
        {
            if (this.uploadCommands.ContainsKey(name))
            {
                this.ctxUpload.Bind(this.lvUpload.ToSelector(), this.uploadCommands[name], builder);
            }
        }

        void IUploadListView.SetGroups(GroupDescription[] groups)
        {

        }

        void IUploadListView.SetGroup(UploadEntry entry, GroupDescription group)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            TabControl tcMain = new TabControl();
            TabPage tpDownload = new TabPage();
            ColumnHeader chDownloadImage = new ColumnHeader();
            ColumnHeader chDownloadIndex = new ColumnHeader();
            ColumnHeader chDownloadStatus = new ColumnHeader();
            ColumnHeader chDownloadSize = new ColumnHeader();
            ColumnHeader chDownloadProgress = new ColumnHeader();
            ColumnHeader chDownloadSpeed = new ColumnHeader();
            ColumnHeader chDownloadEstimate = new ColumnHeader();
            ToolStripMenuItem ctxDownloadOutput = new ToolStripMenuItem();
            ToolStripSeparator ctxDownloadSep01 = new ToolStripSeparator();
            ToolStripSeparator ctxDownloadSep02 = new ToolStripSeparator();
            ToolStripSeparator ctxDownloadSep03 = new ToolStripSeparator();
            ToolStripSeparator ctxDownloadSep04 = new ToolStripSeparator();
            TabPage tpUpload = new TabPage();
            ColumnHeader chUploadStatus = new ColumnHeader();
            ColumnHeader chUploadSize = new ColumnHeader();
            ColumnHeader chUploadProgress = new ColumnHeader();
            ColumnHeader chUploadSpeed = new ColumnHeader();
            ColumnHeader chUploadEstimate = new ColumnHeader();
            ToolStripSeparator ctxUploadSep01 = new ToolStripSeparator();
            ToolStripSeparator ctxUploadSep02 = new ToolStripSeparator();
            ToolStripSeparator ctxUploadSep03 = new ToolStripSeparator();
            ToolStripSeparator ctxDownloadOutputSep01 = new ToolStripSeparator();
            this.lvDownload = new FlickerlessListView();
            this.chDownloadName = new ColumnHeader();
            this.ctxDownload = new ContextMenuStrip(this.components);
            this.ctxDownloadOpen = new ToolStripMenuItem();
            this.ctxDownloadOpenFolder = new ToolStripMenuItem();
            this.ctxDownloadDetails = new ToolStripMenuItem();
            this.ctxDownloadOutputSaveAs = new ToolStripMenuItem();
            this.ctxDownloadOutputClearProgress = new ToolStripMenuItem();
            this.ctxDownloadStart = new ToolStripMenuItem();
            this.ctxDownloadStop = new ToolStripMenuItem();
            this.ctxDownloadStartAll = new ToolStripMenuItem();
            this.ctxDownloadStopAll = new ToolStripMenuItem();
            this.ctxDownloadPriority = new ToolStripMenuItem();
            this.ctxDownloadRename = new ToolStripMenuItem();
            this.ctxDownloadMerge = new ToolStripMenuItem();
            this.ctxDownloadShowLogs = new ToolStripMenuItem();
            this.ctxDownloadCopyLink = new ToolStripMenuItem();
            this.ctxDownloadOpenLinkInBrowser = new ToolStripMenuItem();
            this.ctxDownloadRemove = new ToolStripMenuItem();
            this.ctxDownloadRemoveSource = new ToolStripMenuItem();
            this.ctxDownloadRemoveAllFinished = new ToolStripMenuItem();
            this.lvUpload = new FlickerlessListView();
            this.chUploadName = new ColumnHeader();
            this.ctxUpload = new ContextMenuStrip(this.components);
            this.ctxUploadNewTask = new ToolStripMenuItem();
            this.ctxUploadDetails = new ToolStripMenuItem();
            this.ctxUploadStart = new ToolStripMenuItem();
            this.ctxUploadStop = new ToolStripMenuItem();
            this.ctxUploadRemove = new ToolStripMenuItem();
            this.ctxUploadRemoveFinished = new ToolStripMenuItem();
            this.ctxDownloadOutputRelocateTo = new ToolStripMenuItem();
            tcMain.SuspendLayout();
            tpDownload.SuspendLayout();
            this.ctxDownload.SuspendLayout();
            tpUpload.SuspendLayout();
            this.ctxUpload.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            tcMain.Controls.Add(tpDownload);
            tcMain.Controls.Add(tpUpload);
            tcMain.Dock = DockStyle.Fill;
            tcMain.Location = new Point(0, 0);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new Size(662, 265);
            tcMain.TabIndex = 9;
            // 
            // tpDownload
            // 
            tpDownload.Controls.Add(this.lvDownload);
            tpDownload.Location = new Point(4, 22);
            tpDownload.Name = "tpDownload";
            tpDownload.Padding = new Padding(3);
            tpDownload.Size = new Size(654, 239);
            tpDownload.TabIndex = 0;
            tpDownload.Text = "Download";
            tpDownload.UseVisualStyleBackColor = true;
            // 
            // lvDownload
            // 
            this.lvDownload.AllowDrop = true;
            this.lvDownload.BorderStyle = BorderStyle.FixedSingle;
            this.lvDownload.Columns.AddRange(new ColumnHeader[] {
            chDownloadImage,
            chDownloadIndex,
            this.chDownloadName,
            chDownloadStatus,
            chDownloadSize,
            chDownloadProgress,
            chDownloadSpeed,
            chDownloadEstimate});
            this.lvDownload.ContextMenuStrip = this.ctxDownload;
            this.lvDownload.Dock = DockStyle.Fill;
            this.lvDownload.FullRowSelect = true;
            this.lvDownload.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvDownload.HideSelection = false;
            this.lvDownload.Location = new Point(3, 3);
            this.lvDownload.Margin = new Padding(0);
            this.lvDownload.Name = "lvDownload";
            this.lvDownload.Size = new Size(648, 233);
            this.lvDownload.TabIndex = 5;
            this.lvDownload.UseCompatibleStateImageBehavior = false;
            this.lvDownload.View = View.Details;
            this.lvDownload.SelectedIndexChanged += new EventHandler(this.OnDownloadSelectionChanged);
            // 
            // chDownloadImage
            // 
            chDownloadImage.Text = "";
            chDownloadImage.TextAlign = HorizontalAlignment.Right;
            chDownloadImage.Width = 20;
            // 
            // chDownloadIndex
            // 
            chDownloadIndex.Text = "No.";
            chDownloadIndex.TextAlign = HorizontalAlignment.Right;
            chDownloadIndex.Width = 30;
            // 
            // chDownloadName
            // 
            this.chDownloadName.Text = "Filename";
            this.chDownloadName.Width = 190;
            // 
            // chDownloadStatus
            // 
            chDownloadStatus.Text = "Status";
            chDownloadStatus.TextAlign = HorizontalAlignment.Center;
            chDownloadStatus.Width = 85;
            // 
            // chDownloadSize
            // 
            chDownloadSize.Text = "Size";
            chDownloadSize.TextAlign = HorizontalAlignment.Right;
            chDownloadSize.Width = 85;
            // 
            // chDownloadProgress
            // 
            chDownloadProgress.Text = "Progress";
            chDownloadProgress.TextAlign = HorizontalAlignment.Right;
            chDownloadProgress.Width = 75;
            // 
            // chDownloadSpeed
            // 
            chDownloadSpeed.Text = "Speed";
            chDownloadSpeed.TextAlign = HorizontalAlignment.Right;
            chDownloadSpeed.Width = 75;
            // 
            // chDownloadEstimate
            // 
            chDownloadEstimate.Text = "Left";
            chDownloadEstimate.TextAlign = HorizontalAlignment.Right;
            chDownloadEstimate.Width = 65;
            // 
            // ctxDownload
            // 
            this.ctxDownload.Items.AddRange(new ToolStripItem[] {
            this.ctxDownloadOpen,
            this.ctxDownloadOpenFolder,
            this.ctxDownloadDetails,
            ctxDownloadOutput,
            ctxDownloadSep01,
            this.ctxDownloadStart,
            this.ctxDownloadStop,
            this.ctxDownloadStartAll,
            this.ctxDownloadStopAll,
            ctxDownloadSep02,
            this.ctxDownloadPriority,
            this.ctxDownloadRename,
            this.ctxDownloadMerge,
            ctxDownloadSep03,
            this.ctxDownloadShowLogs,
            this.ctxDownloadCopyLink,
            this.ctxDownloadOpenLinkInBrowser,
            ctxDownloadSep04,
            this.ctxDownloadRemove,
            this.ctxDownloadRemoveSource,
            this.ctxDownloadRemoveAllFinished});
            this.ctxDownload.Name = "ctxMain";
            this.ctxDownload.RenderMode = ToolStripRenderMode.System;
            this.ctxDownload.Size = new Size(184, 380);
            // 
            // ctxDownloadOpen
            // 
            this.ctxDownloadOpen.Name = "ctxDownloadOpen";
            this.ctxDownloadOpen.Size = new Size(183, 22);
            this.ctxDownloadOpen.Text = "Open";
            // 
            // ctxDownloadOpenFolder
            // 
            this.ctxDownloadOpenFolder.Name = "ctxDownloadOpenFolder";
            this.ctxDownloadOpenFolder.Size = new Size(183, 22);
            this.ctxDownloadOpenFolder.Text = "Open folder";
            // 
            // ctxDownloadDetails
            // 
            this.ctxDownloadDetails.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.ctxDownloadDetails.Name = "ctxDownloadDetails";
            this.ctxDownloadDetails.Size = new Size(183, 22);
            this.ctxDownloadDetails.Text = "Details...";
            // 
            // ctxDownloadOutput
            // 
            ctxDownloadOutput.DropDownItems.AddRange(new ToolStripItem[] {
            this.ctxDownloadOutputSaveAs,
            this.ctxDownloadOutputRelocateTo,
            ctxDownloadOutputSep01,
            this.ctxDownloadOutputClearProgress});
            ctxDownloadOutput.Name = "ctxDownloadOutput";
            ctxDownloadOutput.Size = new Size(183, 22);
            ctxDownloadOutput.Text = "Output";
            // 
            // ctxDownloadOutputSaveAs
            // 
            this.ctxDownloadOutputSaveAs.Name = "ctxDownloadOutputSaveAs";
            this.ctxDownloadOutputSaveAs.Size = new Size(152, 22);
            this.ctxDownloadOutputSaveAs.Text = "Save as...";
            // 
            // ctxDownloadOutputClearProgress
            // 
            this.ctxDownloadOutputClearProgress.Name = "ctxDownloadOutputClearProgress";
            this.ctxDownloadOutputClearProgress.Size = new Size(152, 22);
            this.ctxDownloadOutputClearProgress.Text = "Clear progress";
            // 
            // ctxDownloadSep01
            // 
            ctxDownloadSep01.Name = "ctxDownloadSep01";
            ctxDownloadSep01.Size = new Size(180, 6);
            // 
            // ctxDownloadStart
            // 
            this.ctxDownloadStart.Image = Html.Downloader.Properties.Resources.start_16;
            this.ctxDownloadStart.ImageAlign = ContentAlignment.MiddleLeft;
            this.ctxDownloadStart.Name = "ctxDownloadStart";
            this.ctxDownloadStart.Size = new Size(183, 22);
            this.ctxDownloadStart.Text = "Start";
            // 
            // ctxDownloadStop
            // 
            this.ctxDownloadStop.Image = Html.Downloader.Properties.Resources.stop_16;
            this.ctxDownloadStop.ImageAlign = ContentAlignment.MiddleLeft;
            this.ctxDownloadStop.Name = "ctxDownloadStop";
            this.ctxDownloadStop.Size = new Size(183, 22);
            this.ctxDownloadStop.Text = "Stop";
            // 
            // ctxDownloadStartAll
            // 
            this.ctxDownloadStartAll.Name = "ctxDownloadStartAll";
            this.ctxDownloadStartAll.Size = new Size(183, 22);
            this.ctxDownloadStartAll.Text = "Start all";
            // 
            // ctxDownloadStopAll
            // 
            this.ctxDownloadStopAll.Name = "ctxDownloadStopAll";
            this.ctxDownloadStopAll.Size = new Size(183, 22);
            this.ctxDownloadStopAll.Text = "Stop all";
            // 
            // ctxDownloadSep02
            // 
            ctxDownloadSep02.Name = "ctxDownloadSep02";
            ctxDownloadSep02.Size = new Size(180, 6);
            // 
            // ctxDownloadPriority
            // 
            this.ctxDownloadPriority.Name = "ctxDownloadPriority";
            this.ctxDownloadPriority.Size = new Size(183, 22);
            this.ctxDownloadPriority.Text = "Priority";
            // 
            // ctxDownloadRename
            // 
            this.ctxDownloadRename.Name = "ctxDownloadRename";
            this.ctxDownloadRename.Size = new Size(183, 22);
            this.ctxDownloadRename.Text = "Rename";
            // 
            // ctxDownloadMerge
            // 
            this.ctxDownloadMerge.Name = "ctxDownloadMerge";
            this.ctxDownloadMerge.Size = new Size(183, 22);
            this.ctxDownloadMerge.Text = "Merge with";
            // 
            // ctxDownloadSep03
            // 
            ctxDownloadSep03.Name = "ctxDownloadSep03";
            ctxDownloadSep03.Size = new Size(180, 6);
            // 
            // ctxDownloadShowLogs
            // 
            this.ctxDownloadShowLogs.Name = "ctxDownloadShowLogs";
            this.ctxDownloadShowLogs.Size = new Size(183, 22);
            this.ctxDownloadShowLogs.Text = "Show logs...";
            // 
            // ctxDownloadCopyLink
            // 
            this.ctxDownloadCopyLink.Name = "ctxDownloadCopyLink";
            this.ctxDownloadCopyLink.Size = new Size(183, 22);
            this.ctxDownloadCopyLink.Text = "Copy link";
            // 
            // ctxDownloadOpenLinkInBrowser
            // 
            this.ctxDownloadOpenLinkInBrowser.Name = "ctxDownloadOpenLinkInBrowser";
            this.ctxDownloadOpenLinkInBrowser.Size = new Size(183, 22);
            this.ctxDownloadOpenLinkInBrowser.Text = "Open link in browser";
            // 
            // ctxDownloadSep04
            // 
            ctxDownloadSep04.Name = "ctxDownloadSep04";
            ctxDownloadSep04.Size = new Size(180, 6);
            // 
            // ctxDownloadRemove
            // 
            this.ctxDownloadRemove.Image = Html.Downloader.Properties.Resources.remove_16;
            this.ctxDownloadRemove.ImageAlign = ContentAlignment.MiddleLeft;
            this.ctxDownloadRemove.Name = "ctxDownloadRemove";
            this.ctxDownloadRemove.Size = new Size(183, 22);
            this.ctxDownloadRemove.Text = "Remove";
            // 
            // ctxDownloadRemoveSource
            // 
            this.ctxDownloadRemoveSource.Name = "ctxDownloadRemoveSource";
            this.ctxDownloadRemoveSource.Size = new Size(183, 22);
            this.ctxDownloadRemoveSource.Text = "Remove source";
            // 
            // ctxDownloadRemoveAllFinished
            // 
            this.ctxDownloadRemoveAllFinished.Name = "ctxDownloadRemoveAllFinished";
            this.ctxDownloadRemoveAllFinished.Size = new Size(183, 22);
            this.ctxDownloadRemoveAllFinished.Text = "Remove all finished";
            // 
            // tpUpload
            // 
            tpUpload.Controls.Add(this.lvUpload);
            tpUpload.Location = new Point(4, 22);
            tpUpload.Name = "tpUpload";
            tpUpload.Padding = new Padding(3);
            tpUpload.Size = new Size(654, 239);
            tpUpload.TabIndex = 1;
            tpUpload.Text = "Upload";
            tpUpload.UseVisualStyleBackColor = true;
            // 
            // lvUpload
            // 
            this.lvUpload.BorderStyle = BorderStyle.FixedSingle;
            this.lvUpload.Columns.AddRange(new ColumnHeader[] {
            this.chUploadName,
            chUploadStatus,
            chUploadSize,
            chUploadProgress,
            chUploadSpeed,
            chUploadEstimate});
            this.lvUpload.ContextMenuStrip = this.ctxUpload;
            this.lvUpload.Dock = DockStyle.Fill;
            this.lvUpload.FullRowSelect = true;
            this.lvUpload.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvUpload.HideSelection = false;
            this.lvUpload.Location = new Point(3, 3);
            this.lvUpload.Margin = new Padding(0);
            this.lvUpload.Name = "lvUpload";
            this.lvUpload.Size = new Size(648, 233);
            this.lvUpload.TabIndex = 6;
            this.lvUpload.UseCompatibleStateImageBehavior = false;
            this.lvUpload.View = View.Details;
            // 
            // chUploadName
            // 
            this.chUploadName.Text = "Name";
            this.chUploadName.Width = 245;
            // 
            // chUploadStatus
            // 
            chUploadStatus.Text = "Status";
            chUploadStatus.TextAlign = HorizontalAlignment.Center;
            chUploadStatus.Width = 90;
            // 
            // chUploadSize
            // 
            chUploadSize.Text = "Size [MB]";
            chUploadSize.TextAlign = HorizontalAlignment.Right;
            chUploadSize.Width = 85;
            // 
            // chUploadProgress
            // 
            chUploadProgress.Text = "Progress [%]";
            chUploadProgress.TextAlign = HorizontalAlignment.Right;
            chUploadProgress.Width = 70;
            // 
            // chUploadSpeed
            // 
            chUploadSpeed.Text = "Speed";
            chUploadSpeed.TextAlign = HorizontalAlignment.Right;
            chUploadSpeed.Width = 70;
            // 
            // chUploadEstimate
            // 
            chUploadEstimate.Text = "Left";
            chUploadEstimate.TextAlign = HorizontalAlignment.Right;
            chUploadEstimate.Width = 65;
            // 
            // ctxUpload
            // 
            this.ctxUpload.Items.AddRange(new ToolStripItem[] {
            this.ctxUploadNewTask,
            ctxUploadSep01,
            this.ctxUploadDetails,
            ctxUploadSep02,
            this.ctxUploadStart,
            this.ctxUploadStop,
            ctxUploadSep03,
            this.ctxUploadRemove,
            this.ctxUploadRemoveFinished});
            this.ctxUpload.Name = "ctxUpload";
            this.ctxUpload.Size = new Size(178, 154);
            // 
            // ctxUploadNewTask
            // 
            this.ctxUploadNewTask.Name = "ctxUploadNewTask";
            this.ctxUploadNewTask.Size = new Size(177, 22);
            this.ctxUploadNewTask.Text = "New task...";
            // 
            // ctxUploadSep01
            // 
            ctxUploadSep01.Name = "ctxUploadSep01";
            ctxUploadSep01.Size = new Size(174, 6);
            // 
            // ctxUploadDetails
            // 
            this.ctxUploadDetails.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            this.ctxUploadDetails.Name = "ctxUploadDetails";
            this.ctxUploadDetails.Size = new Size(177, 22);
            this.ctxUploadDetails.Text = "Details...";
            // 
            // ctxUploadSep02
            // 
            ctxUploadSep02.Name = "ctxUploadSep02";
            ctxUploadSep02.Size = new Size(174, 6);
            // 
            // ctxUploadStart
            // 
            this.ctxUploadStart.Image = Html.Downloader.Properties.Resources.start_16;
            this.ctxUploadStart.Name = "ctxUploadStart";
            this.ctxUploadStart.Size = new Size(177, 22);
            this.ctxUploadStart.Text = "Start";
            // 
            // ctxUploadStop
            // 
            this.ctxUploadStop.Image = Html.Downloader.Properties.Resources.stop_16;
            this.ctxUploadStop.Name = "ctxUploadStop";
            this.ctxUploadStop.Size = new Size(177, 22);
            this.ctxUploadStop.Text = "Stop";
            // 
            // ctxUploadSep03
            // 
            ctxUploadSep03.Name = "ctxUploadSep03";
            ctxUploadSep03.Size = new Size(174, 6);
            // 
            // ctxUploadRemove
            // 
            this.ctxUploadRemove.Image = Html.Downloader.Properties.Resources.remove_16;
            this.ctxUploadRemove.Name = "ctxUploadRemove";
            this.ctxUploadRemove.Size = new Size(177, 22);
            this.ctxUploadRemove.Text = "Remove";
            // 
            // ctxUploadRemoveFinished
            // 
            this.ctxUploadRemoveFinished.Name = "ctxUploadRemoveFinished";
            this.ctxUploadRemoveFinished.Size = new Size(177, 22);
            this.ctxUploadRemoveFinished.Text = "Remove all finished";
            // 
            // ctxDownloadOutputRelocateTo
            // 
            this.ctxDownloadOutputRelocateTo.Name = "ctxDownloadOutputRelocateTo";
            this.ctxDownloadOutputRelocateTo.Size = new Size(152, 22);
            this.ctxDownloadOutputRelocateTo.Text = "Relocate to...";
            // 
            // ctxDownloadOutputSep01
            // 
            ctxDownloadOutputSep01.Name = "ctxDownloadOutputSep01";
            ctxDownloadOutputSep01.Size = new Size(149, 6);
            // 
            // ItemsControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(tcMain);
            this.Name = "ItemsControl";
            this.Size = new Size(662, 265);
            tcMain.ResumeLayout(false);
            tpDownload.ResumeLayout(false);
            this.ctxDownload.ResumeLayout(false);
            tpUpload.ResumeLayout(false);
            this.ctxUpload.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
