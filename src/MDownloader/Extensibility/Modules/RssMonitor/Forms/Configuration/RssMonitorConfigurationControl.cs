/*
 * Provides a settings page where a user keeps a list of RSS channel descriptions and three check
 * delays, and moves them to and from an RssMonitorSection. Each list item carries its
 * RssChannelDescription in Tag, so the list itself is the working copy that New, Edit and Remove
 * change. Load fills the list and the text boxes from the section. Save collects every Tag in list
 * order, then checks and converts the delay texts back to TimeSpans, and reports a bad delay by
 * throwing ConfigurationException.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine.Configuration;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Configuration
{
    /// <summary>
    /// Settings page for the watched feeds and the three check delays. Load fills the controls from
    /// the section and Save writes them back.
    /// </summary>
    public class RssMonitorConfigurationControl : UserControl, IConfigurator<RssMonitorSection>
    {
        private IContainer components;
        private Button btnRemove;
        private ListView lvChannels;
        private Button btnEdit;
        private Button btnNew;
        private GroupBox gbDelays;
        private TextBox tbChannelDelay;
        private TextBox tbNewEntryDelay;
        private TextBox tbOldEntryDelay;

        public RssMonitorConfigurationControl()
        {
            InitializeComponent();
            // Hooks the list to the three buttons. The designer code starts Edit and Remove
            // disabled.
            lvChannels.BindNewEditAndRemove(btnNew, btnEdit, btnRemove);
        }

        private void OnNew(object sender, EventArgs e)
        {
            // Passing null, unlike OnEdit which passes the item's definition, opens the dialog
            // with no existing channel. An item is added only when the dialog returns OK, so
            // Cancel leaves the list unchanged.
            using (RssDefinitionForm form = new RssDefinitionForm(null))
            {
                if (form.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    RssChannelDescription definition = form.GetDefinition();
                    ListViewItem item = BuildItem(definition);
                    lvChannels.Items.Add(item);
                }
            }
        }

        private void OnEdit(object sender, EventArgs e)
        {
            // First() throws when nothing is selected. Edit starts disabled, so this relies on it
            // being clickable only with a selection.
            ListViewItem item = lvChannels.GetSelectedItems().First();
            RssChannelDescription definition = (RssChannelDescription) item.Tag;
            using (RssDefinitionForm form = new RssDefinitionForm(definition))
            {
                if (form.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    // Only the shown name is refreshed; the Tag still holds the same definition
                    // object that was handed to the form.
                    item.SubItems[0].Text = definition.Name;
                }
            }
        }

        private void OnRemove(object sender, EventArgs e)
        {
            // Every selected item is removed, so a multi-selection deletes all of them in one
            // click.
            foreach (ListViewItem item in lvChannels.GetSelectedItems())
            {
                item.Remove();
            }
        }

        /// <summary>
        /// The definition rides in Tag so Save can get it back with a cast. The visible text is the
        /// name read once here, so a later rename shows only because OnEdit rewrites SubItems[0].
        /// </summary>
        private ListViewItem BuildItem(RssChannelDescription definition)
        {
            String text = definition.Name;
            ListViewItem item = new ListViewItem(text)
                                    {
                                        Tag = definition
                                    };

            return item;
        }

        void IConfigurator<RssMonitorSection>.Load(RssMonitorSection section)
        {
            // Channels are listed sorted by name, and Save keeps list order, so a load then save
            // stores them sorted.
            var items = from channel in section.GetRssChannels().OrderBy(channel => channel.Name) 
                        select BuildItem(channel);

            // Clearing first makes a second Load replace the list instead of adding duplicates.
            this.lvChannels.Items.Clear();
            this.lvChannels.Items.AddRange(items.ToArray());
            // The units must match Save: minutes for the channel and new-entry delays, days for
            // old entries. A two-hour channel delay shows as "120".
            this.tbChannelDelay.Text = section.GetChannelCheckingDelay().TotalMinutes.ToString();
            this.tbNewEntryDelay.Text = section.GetNewEntryCheckingDelay().TotalMinutes.ToString();
            this.tbOldEntryDelay.Text = section.GetOldEntryCheckingDelay().TotalDays.ToString();
        }

        void IConfigurator<RssMonitorSection>.Save(RssMonitorSection section)
        {
            // Every item comes from BuildItem, so each Tag casts to RssChannelDescription. An
            // empty list stores an empty array.
            var items = from item in this.lvChannels.GetAllItems() select (RssChannelDescription) item.Tag;

            // The channel list is written before any delay is checked, so a range error still
            // leaves the new channel list in the section.
            section.SetRssChannels(items.ToArray());

            // Allowed ranges are 5 to 1800 minutes, 15 to 300 minutes and 1 to 7 days.
            if (!this.tbChannelDelay.IsNumberBetween(5, 1800))
            {
                throw new ConfigurationException("Time delay of checking each channel should be between 5 and 1800.");
            }
            if (!this.tbNewEntryDelay.IsNumberBetween(15, 300))
            {
                throw new ConfigurationException("Time delay of checking new RSS entry should be between 15 and 300.");
            }
            if (!this.tbOldEntryDelay.IsNumberBetween(1, 7))
            {
                throw new ConfigurationException("Time delay of checking old RSS entry should be between 1 and 7.");
            }

            // Delays are set only after all three checks pass, so a failed check leaves every
            // stored delay unchanged.
            section.SetChannelCheckingDelay(TimeSpan.FromMinutes(this.tbChannelDelay.GetNumber()));
            // Example: a channel text of "90" becomes a 90-minute TimeSpan, and an old-entry text
            // of "3" on the next line becomes three days.
            section.SetNewEntryCheckingDelay(TimeSpan.FromMinutes(this.tbNewEntryDelay.GetNumber()));
            section.SetOldEntryCheckingDelay(TimeSpan.FromDays(this.tbOldEntryDelay.GetNumber()));
        }

        /// <summary>
        /// Releases the designer container when disposing, then lets UserControl release its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two tabs: Channels holds the list and its buttons, and Settings holds the Delays
        /// group and an empty Behaviour group. MaxLength caps the old-entry box at two characters
        /// and the other two boxes at four, which fits the highest allowed value of each: 7, 300
        /// and 1800.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRemove = new Button();
            this.lvChannels = new ListView();
            this.btnEdit = new Button();
            this.btnNew = new Button();
            this.gbDelays = new GroupBox();
            this.tbOldEntryDelay = new TextBox();
            this.tbNewEntryDelay = new TextBox();
            this.tbChannelDelay = new TextBox();
            TabControl tcMain = new TabControl();
            TabPage tpChannels = new TabPage();
            ColumnHeader chName = new ColumnHeader();
            TabPage tpSettings = new TabPage();
            Label lblOldEntryDelay = new Label();
            Label lblNewEntryDelay = new Label();
            Label lblChannelDelay = new Label();
            GroupBox gbBehaviour = new GroupBox();
            tcMain.SuspendLayout();
            tpChannels.SuspendLayout();
            tpSettings.SuspendLayout();
            this.gbDelays.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            tcMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tcMain.Controls.Add(tpChannels);
            tcMain.Controls.Add(tpSettings);
            tcMain.Location = new Point(0, 0);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new Size(304, 276);
            tcMain.TabIndex = 1;
            // 
            // tpChannels
            // 
            tpChannels.Controls.Add(this.btnRemove);
            tpChannels.Controls.Add(this.lvChannels);
            tpChannels.Controls.Add(this.btnEdit);
            tpChannels.Controls.Add(this.btnNew);
            tpChannels.Location = new Point(4, 22);
            tpChannels.Name = "tpChannels";
            tpChannels.Padding = new Padding(3);
            tpChannels.Size = new Size(296, 250);
            tpChannels.TabIndex = 0;
            tpChannels.Text = "Channels";
            tpChannels.UseVisualStyleBackColor = true;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnRemove.Enabled = false;
            this.btnRemove.Location = new Point(168, 221);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(75, 23);
            this.btnRemove.TabIndex = 11;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new EventHandler(this.OnRemove);
            // 
            // lvChannels
            // 
            this.lvChannels.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvChannels.BorderStyle = BorderStyle.FixedSingle;
            this.lvChannels.Columns.AddRange(new ColumnHeader[] { chName });
            this.lvChannels.FullRowSelect = true;
            this.lvChannels.HideSelection = false;
            this.lvChannels.Location = new Point(6, 6);
            this.lvChannels.Name = "lvChannels";
            this.lvChannels.Size = new Size(284, 209);
            this.lvChannels.TabIndex = 8;
            this.lvChannels.UseCompatibleStateImageBehavior = false;
            this.lvChannels.View = View.Details;
            // 
            // chName
            // 
            chName.Text = "Name";
            chName.Width = 260;
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new Point(87, 221);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(75, 23);
            this.btnEdit.TabIndex = 10;
            this.btnEdit.Text = "Edit...";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new EventHandler(this.OnEdit);
            // 
            // btnNew
            // 
            this.btnNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnNew.Location = new Point(6, 221);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new Size(75, 23);
            this.btnNew.TabIndex = 9;
            this.btnNew.Text = "New...";
            this.btnNew.UseVisualStyleBackColor = true;
            this.btnNew.Click += new EventHandler(this.OnNew);
            // 
            // tpSettings
            // 
            tpSettings.Controls.Add(gbBehaviour);
            tpSettings.Controls.Add(this.gbDelays);
            tpSettings.Location = new Point(4, 22);
            tpSettings.Name = "tpSettings";
            tpSettings.Padding = new Padding(3);
            tpSettings.Size = new Size(296, 250);
            tpSettings.TabIndex = 1;
            tpSettings.Text = "Settings";
            tpSettings.UseVisualStyleBackColor = true;
            // 
            // gbDelays
            // 
            this.gbDelays.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbDelays.Controls.Add(lblOldEntryDelay);
            this.gbDelays.Controls.Add(this.tbOldEntryDelay);
            this.gbDelays.Controls.Add(lblNewEntryDelay);
            this.gbDelays.Controls.Add(this.tbNewEntryDelay);
            this.gbDelays.Controls.Add(this.tbChannelDelay);
            this.gbDelays.Controls.Add(lblChannelDelay);
            this.gbDelays.Location = new Point(6, 6);
            this.gbDelays.Name = "gbDelays";
            this.gbDelays.Size = new Size(284, 100);
            this.gbDelays.TabIndex = 0;
            this.gbDelays.TabStop = false;
            this.gbDelays.Text = "Delays";
            // 
            // lblOldEntryDelay
            // 
            lblOldEntryDelay.AutoSize = true;
            lblOldEntryDelay.Location = new Point(6, 74);
            lblOldEntryDelay.Name = "lblOldEntryDelay";
            lblOldEntryDelay.Size = new Size(214, 13);
            lblOldEntryDelay.TabIndex = 5;
            lblOldEntryDelay.Text = "Time delay of checking old RSS entry [day]:";
            // 
            // tbOldEntryDelay
            // 
            this.tbOldEntryDelay.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.tbOldEntryDelay.Location = new Point(238, 71);
            this.tbOldEntryDelay.MaxLength = 2;
            this.tbOldEntryDelay.Name = "tbOldEntryDelay";
            this.tbOldEntryDelay.Size = new Size(40, 20);
            this.tbOldEntryDelay.TabIndex = 4;
            this.tbOldEntryDelay.TextAlign = HorizontalAlignment.Right;
            // 
            // lblNewEntryDelay
            // 
            lblNewEntryDelay.AutoSize = true;
            lblNewEntryDelay.Location = new Point(6, 48);
            lblNewEntryDelay.Name = "lblNewEntryDelay";
            lblNewEntryDelay.Size = new Size(219, 13);
            lblNewEntryDelay.TabIndex = 3;
            lblNewEntryDelay.Text = "Time delay of checking new RSS entry [min]:";
            // 
            // tbNewEntryDelay
            // 
            this.tbNewEntryDelay.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.tbNewEntryDelay.Location = new Point(238, 45);
            this.tbNewEntryDelay.MaxLength = 4;
            this.tbNewEntryDelay.Name = "tbNewEntryDelay";
            this.tbNewEntryDelay.Size = new Size(40, 20);
            this.tbNewEntryDelay.TabIndex = 2;
            this.tbNewEntryDelay.TextAlign = HorizontalAlignment.Right;
            // 
            // tbChannelDelay
            // 
            this.tbChannelDelay.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.tbChannelDelay.Location = new Point(238, 19);
            this.tbChannelDelay.MaxLength = 4;
            this.tbChannelDelay.Name = "tbChannelDelay";
            this.tbChannelDelay.Size = new Size(40, 20);
            this.tbChannelDelay.TabIndex = 1;
            this.tbChannelDelay.TextAlign = HorizontalAlignment.Right;
            // 
            // lblChannelDelay
            // 
            lblChannelDelay.AutoSize = true;
            lblChannelDelay.Location = new Point(6, 22);
            lblChannelDelay.Name = "lblChannelDelay";
            lblChannelDelay.Size = new Size(213, 13);
            lblChannelDelay.TabIndex = 0;
            lblChannelDelay.Text = "Time delay of checking each channel [min]:";
            // 
            // gbBehaviour
            // 
            gbBehaviour.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbBehaviour.Location = new Point(6, 112);
            gbBehaviour.Name = "gbBehaviour";
            gbBehaviour.Size = new Size(284, 132);
            gbBehaviour.TabIndex = 1;
            gbBehaviour.TabStop = false;
            gbBehaviour.Text = "Behaviour";
            // 
            // RssMonitorConfigurationControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(tcMain);
            this.Name = "RssMonitorConfigurationControl";
            this.Size = new Size(304, 276);
            tcMain.ResumeLayout(false);
            tpChannels.ResumeLayout(false);
            tpSettings.ResumeLayout(false);
            this.gbDelays.ResumeLayout(false);
            this.gbDelays.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
