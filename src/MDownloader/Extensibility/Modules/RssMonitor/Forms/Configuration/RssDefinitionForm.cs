/*
 * Lets the user edit an RSS channel description in a modal dialog. The constructor keeps the
 * passed description and builds the controls, OnLoad copies its values into them, and the OK
 * button runs OnCommit, which validates the name and URL and writes the control values back into
 * that same object, creating one if it is null. Setting DialogResult closes the dialog, and the
 * caller then reads the result through GetDefinition. Cancel, which is also the Escape key, closes
 * the dialog without writing anything. The Updates group is enabled only while the follow-links
 * content mode is selected.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.RssMonitor.Engine.Configuration;
using Draridex.Commons.Diagnostics;
using Draridex.Commons.Extensions;

namespace MDownloader.Extensibility.Modules.RssMonitor.Forms.Configuration
{
    /// <summary>
    /// Represents a form which allows user to edit RSS channel definition.
    /// </summary>
    public class RssDefinitionForm : Form
    {
        /// <summary>
        /// Represents a definition which is currently modified.
        /// </summary>
        private RssChannelDescription definition;

        /// <summary>
        /// Specifies container for all components.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// OK button.
        /// </summary>
        private Button btnOK;

        /// <summary>
        /// Cancel button.
        /// </summary>
        private Button btnCancel;

        /// <summary>
        /// Name of the channel.
        /// </summary>
        private TextBox tbName;

        /// <summary>
        /// Url of the RSS feed.
        /// </summary>
        private TextBox tbUrl;

        /// <summary>
        /// Description of the RSS feed.
        /// </summary>
        private TextBox tbDescription;

        /// <summary>
        /// Contains content settings.
        /// </summary>
        private GroupBox gbContent;

        /// <summary>
        /// Controls whether this form should act as parser.
        /// </summary>
        private RadioButton rbContentParse;

        /// <summary>
        /// Controls whether this form should act as tracker.
        /// </summary>
        private RadioButton rbContentFollow;

        /// <summary>
        /// Contains the updates settings.
        /// </summary>
        private GroupBox gbUpdates;
        
        /// <summary>
        /// Indicates whether form should not update the channel.
        /// </summary>
        private RadioButton rbUpdatesDisabled;

        /// <summary>
        /// Indicates whether form should update the channel.
        /// </summary>
        private RadioButton rbUpdatesEnabled;

        /// <summary>
        /// Indicates whether found files should be downloaded automatically.
        /// </summary>
        private CheckBox cbBehaviourDownload;

        /// <summary>
        /// Initializes a new instance of <c>RssDefinitionForm</c> with specified definition.
        /// </summary>
        /// <param name="definition">Channel to manage.</param>
        public RssDefinitionForm([NotNull] RssChannelDescription definition)
        {
            this.definition = definition;

            // The controls are only created here; they are filled from the definition later, in
            // OnLoad.
            InitializeComponent();
        }

        /// <summary>
        /// Returns defined channel.
        /// </summary>
        /// <returns>Defined channel.</returns>
        public RssChannelDescription GetDefinition()
        {
            // This is the caller's own instance, changed in place by OnCommit, or a new instance
            // if the form was built with null.
            return this.definition;
        }

        /// <inheritdoc/>
        protected override void OnLoad(EventArgs e)
        {
            // With a null definition the designer defaults stay: parse mode, updates disabled and
            // automatic download off.
            if (this.definition != null)
            {
                this.tbName.Text = this.definition.Name;
                this.tbUrl.Text = this.definition.Url;
                this.tbDescription.Text = this.definition.Description;

                // Checking one radio button clears its sibling in the same group box. If this
                // switches to follow mode, the CheckedChanged events run OnContentChanged, which
                // enables the Updates group.
                if (this.definition.ParseEntriesMode)
                {
                    this.rbContentParse.Checked = true;
                }
                else
                {
                    this.rbContentFollow.Checked = true;
                }

                // The update mode is restored even when the Updates group stays disabled in parse
                // mode, so the stored choice is kept.
                if (this.definition.DoNotUpdateMode)
                {
                    this.rbUpdatesDisabled.Checked = true;
                }
                else
                {
                    this.rbUpdatesEnabled.Checked = true;
                }

                this.cbBehaviourDownload.Checked = this.definition.AutomaticallyDownload;
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Commits data and closes window if data is valid.
        /// </summary>
        /// <param name="sender">Originator of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnCommit(object sender, EventArgs e)
        {
            if (ValidateData() == false)
            {
                // Returning without setting DialogResult keeps the dialog open so the user can
                // correct the input; btnOK has no DialogResult of its own.
                return;
            }

            if (this.definition == null)
            {
                // A new description is created only when none was supplied, so GetDefinition
                // returns this object afterwards.
                this.definition = new RssChannelDescription();
            }

            // Only the text fields are trimmed. For example, " Feed " is saved as "Feed".
            this.definition.Name = this.tbName.Text.Trim();
            this.definition.Url = this.tbUrl.Text.Trim();
            this.definition.Description = this.tbDescription.Text.Trim();
            this.definition.ParseEntriesMode = this.rbContentParse.Checked;
            // This is saved from the radio state even when the Updates group is disabled.
            this.definition.DoNotUpdateMode = this.rbUpdatesDisabled.Checked;
            this.definition.AutomaticallyDownload = this.cbBehaviourDownload.Checked;
            
            // On a modal form, assigning DialogResult closes the dialog and ends ShowDialog with
            // OK.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Changes the view.
        /// </summary>
        /// <param name="sender">Originator of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnContentChanged(object sender, EventArgs e)
        {
            // Both content radio buttons call this handler. Reading rbContentFollow after either
            // one changes gives the final state.
            this.gbUpdates.Enabled = this.rbContentFollow.Checked;
        }

        /// <summary>
        /// Handles change of the updates setting.
        /// </summary>
        /// <param name="sender">Originator of the event.</param>
        /// <param name="e">Event parameters.</param>
        private void OnUpdatesChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Validates entered data.
        /// </summary>
        /// <returns>True, if data is valid; false otherwise.</returns>
        private bool ValidateData()
        {
            // The checks run in order and stop at the first failure, so only one message is shown
            // each time.
            if (this.tbName.IsEmpty())
            {
                ShowMessage("You should specify valid channel name.");
                return false;
            }

            if (this.tbUrl.IsValidUri() == false)
            {
                ShowMessage("You should specify valid channel uri.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Displays the specified message.
        /// </summary>
        /// <param name="message">Message to display.</param>
        private void ShowMessage(string message)
        {
            // The form is the owner of the message box, and its title "RSS channel" is used as the
            // caption.
            MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Forces all registered resources to be disposed.
        /// </summary>
        /// <param name="disposing">True to dispose managed resources; false otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // The base form disposes its child controls, which include everything built in
            // InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes component.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbName = new TextBox();
            this.tbUrl = new TextBox();
            this.tbDescription = new TextBox();
            gbUpdates = new GroupBox();
            rbUpdatesEnabled = new RadioButton();
            rbUpdatesDisabled = new RadioButton();
            gbContent = new GroupBox();
            rbContentParse = new RadioButton();
            rbContentFollow = new RadioButton();
            btnOK = new Button();
            btnCancel = new Button();
            cbBehaviourDownload = new CheckBox();
            var lblDescription = new Label();
            var lblName = new Label();
            var lblUrl = new Label();
            var tcMain = new TabControl();
            var tpInfo = new TabPage();
            var tpSettings = new TabPage();
            GroupBox gbBehaviour = new GroupBox();
            tcMain.SuspendLayout();
            tpInfo.SuspendLayout();
            tpSettings.SuspendLayout();
            gbUpdates.SuspendLayout();
            gbContent.SuspendLayout();
            gbBehaviour.SuspendLayout();
            SuspendLayout();
            // 
            // lblDescription
            // 
            lblDescription.AutoSize = true;
            lblDescription.Location = new System.Drawing.Point(3, 81);
            lblDescription.Name = "lblDescription";
            lblDescription.Size = new System.Drawing.Size(63, 13);
            lblDescription.TabIndex = 4;
            lblDescription.Text = "Description:";
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new System.Drawing.Point(3, 3);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(38, 13);
            lblName.TabIndex = 0;
            lblName.Text = "Name:";
            // 
            // lblUrl
            // 
            lblUrl.AutoSize = true;
            lblUrl.Location = new System.Drawing.Point(3, 42);
            lblUrl.Name = "lblUrl";
            lblUrl.Size = new System.Drawing.Size(70, 13);
            lblUrl.TabIndex = 2;
            lblUrl.Text = "RSS feed url:";
            // 
            // tcMain
            // 
            tcMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tcMain.Controls.Add(tpInfo);
            tcMain.Controls.Add(tpSettings);
            tcMain.Location = new System.Drawing.Point(7, 7);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new System.Drawing.Size(270, 230);
            tcMain.TabIndex = 8;
            // 
            // tpInfo
            // 
            tpInfo.Controls.Add(lblName);
            tpInfo.Controls.Add(lblUrl);
            tpInfo.Controls.Add(tbName);
            tpInfo.Controls.Add(tbUrl);
            tpInfo.Controls.Add(lblDescription);
            tpInfo.Controls.Add(tbDescription);
            tpInfo.Location = new System.Drawing.Point(4, 22);
            tpInfo.Name = "tpInfo";
            tpInfo.Padding = new Padding(3);
            tpInfo.Size = new System.Drawing.Size(262, 204);
            tpInfo.TabIndex = 0;
            tpInfo.Text = "Info";
            tpInfo.UseVisualStyleBackColor = true;
            // 
            // tbName
            // 
            tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbName.Location = new System.Drawing.Point(6, 19);
            tbName.MaxLength = 32;
            tbName.Name = "tbName";
            tbName.Size = new System.Drawing.Size(250, 20);
            tbName.TabIndex = 1;
            // 
            // tbUrl
            // 
            tbUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbUrl.Location = new System.Drawing.Point(6, 58);
            tbUrl.MaxLength = 256;
            tbUrl.Name = "tbUrl";
            tbUrl.Size = new System.Drawing.Size(250, 20);
            tbUrl.TabIndex = 3;
            // 
            // tbDescription
            // 
            tbDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbDescription.Location = new System.Drawing.Point(6, 97);
            tbDescription.MaxLength = 1024;
            tbDescription.Multiline = true;
            tbDescription.Name = "tbDescription";
            tbDescription.Size = new System.Drawing.Size(250, 90);
            tbDescription.TabIndex = 5;
            // 
            // tpSettings
            // 
            tpSettings.Controls.Add(gbBehaviour);
            tpSettings.Controls.Add(gbUpdates);
            tpSettings.Controls.Add(gbContent);
            tpSettings.Location = new System.Drawing.Point(4, 22);
            tpSettings.Name = "tpSettings";
            tpSettings.Padding = new Padding(3);
            tpSettings.Size = new System.Drawing.Size(262, 204);
            tpSettings.TabIndex = 1;
            tpSettings.Text = "Settings";
            tpSettings.UseVisualStyleBackColor = true;
            // 
            // gbUpdates
            // 
            gbUpdates.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbUpdates.Controls.Add(rbUpdatesEnabled);
            gbUpdates.Controls.Add(rbUpdatesDisabled);
            gbUpdates.Enabled = false;
            gbUpdates.Location = new System.Drawing.Point(6, 80);
            gbUpdates.Name = "gbUpdates";
            gbUpdates.Size = new System.Drawing.Size(250, 68);
            gbUpdates.TabIndex = 1;
            gbUpdates.TabStop = false;
            gbUpdates.Text = "Updates";
            // 
            // rbUpdatesEnabled
            // 
            rbUpdatesEnabled.AutoSize = true;
            rbUpdatesEnabled.Location = new System.Drawing.Point(6, 42);
            rbUpdatesEnabled.Name = "rbUpdatesEnabled";
            rbUpdatesEnabled.Size = new System.Drawing.Size(234, 17);
            rbUpdatesEnabled.TabIndex = 1;
            rbUpdatesEnabled.Text = "Update RSS entries using defined scheduler";
            rbUpdatesEnabled.UseVisualStyleBackColor = true;
            rbUpdatesEnabled.CheckedChanged += OnUpdatesChanged;
            // 
            // rbUpdatesDisabled
            // 
            rbUpdatesDisabled.AutoSize = true;
            rbUpdatesDisabled.Checked = true;
            rbUpdatesDisabled.Location = new System.Drawing.Point(6, 19);
            rbUpdatesDisabled.Name = "rbUpdatesDisabled";
            rbUpdatesDisabled.Size = new System.Drawing.Size(152, 17);
            rbUpdatesDisabled.TabIndex = 0;
            rbUpdatesDisabled.TabStop = true;
            rbUpdatesDisabled.Text = "Do not update RSS entries";
            rbUpdatesDisabled.UseVisualStyleBackColor = true;
            rbUpdatesDisabled.CheckedChanged += OnUpdatesChanged;
            // 
            // gbContent
            // 
            gbContent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbContent.Controls.Add(rbContentParse);
            gbContent.Controls.Add(rbContentFollow);
            gbContent.Location = new System.Drawing.Point(6, 6);
            gbContent.Name = "gbContent";
            gbContent.Size = new System.Drawing.Size(250, 68);
            gbContent.TabIndex = 0;
            gbContent.TabStop = false;
            gbContent.Text = "Content";
            // 
            // rbContentParse
            // 
            rbContentParse.AutoSize = true;
            rbContentParse.Checked = true;
            rbContentParse.Location = new System.Drawing.Point(6, 19);
            rbContentParse.Name = "rbContentParse";
            rbContentParse.Size = new System.Drawing.Size(221, 17);
            rbContentParse.TabIndex = 1;
            rbContentParse.TabStop = true;
            rbContentParse.Text = "Parse only RSS entries to find files (faster)";
            rbContentParse.UseVisualStyleBackColor = true;
            rbContentParse.CheckedChanged += OnContentChanged;
            // 
            // rbContentFollow
            // 
            rbContentFollow.AutoSize = true;
            rbContentFollow.Location = new System.Drawing.Point(6, 42);
            rbContentFollow.Name = "rbContentFollow";
            rbContentFollow.Size = new System.Drawing.Size(225, 17);
            rbContentFollow.TabIndex = 0;
            rbContentFollow.Text = "Follow RSS entries link to find files (slower)";
            rbContentFollow.UseVisualStyleBackColor = true;
            rbContentFollow.CheckedChanged += OnContentChanged;
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Location = new System.Drawing.Point(121, 243);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 6;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += OnCommit;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(202, 243);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // gbBehaviour
            // 
            gbBehaviour.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbBehaviour.Controls.Add(cbBehaviourDownload);
            gbBehaviour.Location = new System.Drawing.Point(6, 154);
            gbBehaviour.Name = "gbBehaviour";
            gbBehaviour.Size = new System.Drawing.Size(250, 44);
            gbBehaviour.TabIndex = 2;
            gbBehaviour.TabStop = false;
            gbBehaviour.Text = "Behaviour";
            // 
            // cbBehaviourDownload
            // 
            cbBehaviourDownload.AutoSize = true;
            cbBehaviourDownload.Location = new System.Drawing.Point(6, 19);
            cbBehaviourDownload.Name = "cbBehaviourDownload";
            cbBehaviourDownload.Size = new System.Drawing.Size(201, 17);
            cbBehaviourDownload.TabIndex = 1;
            cbBehaviourDownload.Text = "Automatically download all found files";
            cbBehaviourDownload.UseVisualStyleBackColor = true;
            // 
            // RssDefinitionForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(284, 273);
            Controls.Add(tcMain);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RssDefinitionForm";
            Padding = new Padding(4);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "RSS channel";
            tcMain.ResumeLayout(false);
            tpInfo.ResumeLayout(false);
            tpInfo.PerformLayout();
            tpSettings.ResumeLayout(false);
            gbUpdates.ResumeLayout(false);
            gbUpdates.PerformLayout();
            gbContent.ResumeLayout(false);
            gbContent.PerformLayout();
            gbBehaviour.ResumeLayout(false);
            gbBehaviour.PerformLayout();
            ResumeLayout(false);
        }
    }
}
