/*
 * Shows a modal options dialog that edits a configuration object, with a category tree on the left
 * and the selected category's editor control on the right. On load it takes the configuration from
 * the service, builds tree nodes and a map from section codes to controls, and fills each control
 * from the subsection with the same code. The section code links all three: it is the tree node's
 * Tag, the map key and the subsection's Code. OK writes the controls back into the same object and
 * persists it. Import replaces the object from a file, and Export copies the service's exported
 * stream to a file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using Draridex.Commons.Aspects.WinForms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;

namespace Draridex.Commons.Forms.Options
{
    /// <summary>
    /// TConfiguration needs a parameterless constructor and must derive from ConfigurationBase, and
    /// the form edits one instance of it in place.
    /// </summary>
    internal class OptionsForm<TConfiguration> : Form, IExceptionHandler
        where TConfiguration : ConfigurationBase, new()
    {
        /// <summary>
        /// Filled once by PrepareControls, so a code that appears twice in the description makes
        /// Dictionary.Add throw.
        /// </summary>
        private IDictionary<String, Control> nodesMap = new Dictionary<String, Control>();
        /// <summary>
        /// The working configuration, which Import replaces and OK saves into before persisting.
        /// </summary>
        private TConfiguration               configuration;
        private IConfigurationService<TConfiguration>     configurationManager;

        private ConfigurationDescription description;

        private IContainer components;
        private TreeView tvCategories;
        private Panel pnlCategoryContent;
        private Label lblCategoryInfo;
        private Button btnOK;
        private Button btnCancel;
        private Button btnExport;


        /// <summary>
        /// Only stores its arguments, and no configuration is read until OnLoad.
        /// </summary>
        public OptionsForm(ConfigurationDescription description, IConfigurationService<TConfiguration> configurationManager)
        {
            this.description = description;
            this.configurationManager = configurationManager;
            InitializeComponent();
        }


        #region Override methods
        protected override void OnLoad(EventArgs e)
        {
            configuration = configurationManager.GetConfiguration();
            // Export is enabled only when the service reports an existing configuration.
            btnExport.Enabled = configurationManager.Exists();
            
            // The order is needed: LoadControls walks the tree nodes and the code map, so both
            // must exist first.
            BuildTree();
            PrepareControls();
            LoadControls(configuration);

            base.OnLoad(e);

            // Select first node
            if (tvCategories.Nodes.Count > 0)
            {
                // Setting SelectedNode raises AfterSelect, so OnItemSelected shows the first
                // category's title and control.
                tvCategories.SelectedNode = tvCategories.Nodes[0];
            }
        }
        #endregion

        #region Methods

        private void BuildTree()
        {
            BuildTree(tvCategories.Nodes, description.GetChildren());
        }

        /// <summary>
        /// Builds depth-first, and each node is expanded after its children are added unless its
        /// description is marked collapsed.
        /// </summary>
        private void BuildTree(TreeNodeCollection nodes, SectionDescription[] descriptions)
        {
            TreeNode node;
            foreach (SectionDescription nodeDescription in descriptions)
            {
                node = new TreeNode(nodeDescription.Name) { Tag = nodeDescription.Code };
                nodes.Add(node);

                BuildTree(node.Nodes, nodeDescription.GetChildren());

                if (!nodeDescription.IsCollapsed)
                {
                    node.Expand();
                }
            }
        }

        private void PrepareControls()
        {
            PrepareControls(description.GetChildren());
            foreach (Control control in nodesMap.Values)
            {
                // Fill docking makes each control take the whole panel when ShowControl adds it.
                control.Dock = DockStyle.Fill;
            }
        }

        private void PrepareControls(SectionDescription[] sections)
        {
            foreach (SectionDescription section in sections)
            {
                if (section.Control != null)
                {
                    // A section without a control gets no entry, so selecting its node leaves the
                    // panel empty.
                    nodesMap.Add(section.Code, section.Control);
                }

                PrepareControls(section.GetChildren());
            }
        }

        /// <summary>
        /// Yields in pre-order, each node followed by all its descendants before its next sibling.
        /// </summary>
        private IEnumerable<TreeNode> Flatten(TreeNodeCollection collection)
        {
            foreach (TreeNode node in collection)
            {
                yield return node;

                foreach (TreeNode child in Flatten(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private void LoadControls(IConfigurationSection section)
        {
            // Inner joins keep a subsection only when some tree node anywhere carries its code and
            // a control is mapped to it. Subsections without a control are therefore neither
            // loaded nor descended into.
            var nodes =
                from node in Flatten(tvCategories.Nodes)
                            join subsection in section.GetSubsections() on node.Tag as String equals subsection.Code
                            
                join entry in nodesMap on subsection.Code equals entry.Key
                      
                select new { node, subsection, entry.Value, };

            foreach (var node in nodes)
            {
                LoadControl(node.Value, node.subsection);
                LoadControls(node.subsection);
            }
        }


        private void LoadControl(Control control, IConfigurationSection section)
        {
            try
            {
                // For a section whose runtime type is X, this builds IConfigurator<X> and calls
                // its Load on the control, so the control must implement the interface for that
                // exact type.
                Type configuratorType = typeof(IConfigurator<>).MakeGenericType(section.GetType());

                configuratorType.InvokeMember(
                    "Load",
                    BindingFlags.InvokeMethod,
                    null,
                    control,
                    new object[] { section });
            }
            catch (TargetInvocationException e)
            {
                // Unwraps the reflection wrapper so the exception handler sees the configurator's
                // own error.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Mirrors LoadControls, with the same join rules, but calls Save so control values flow
        /// back into the subsections.
        /// </summary>
        private void SaveControls(IConfigurationSection section)
        {
            var nodes =
                from node in Flatten(tvCategories.Nodes)
                join subsection in section.GetSubsections() on node.Tag as String equals subsection.Code

                join entry in nodesMap on subsection.Code equals entry.Key

                select new { node, subsection, entry.Value, };

            foreach (var node in nodes)
            {
                SaveControl(node.Value, node.subsection);
                SaveControls(node.subsection);
            }
        }

        private void SaveControl(Control control, IConfigurationSection section)
        {
            try
            {
                Type configuratorType = typeof(IConfigurator<>).MakeGenericType(section.GetType());

                configuratorType.InvokeMember(
                    "Save",
                    BindingFlags.InvokeMethod,
                    null,
                    control,
                    new object[] { section });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private void ShowControl(String code)
        {
            // The panel is cleared, but the controls live on in nodesMap, so they keep their
            // values between selections.
            pnlCategoryContent.Controls.Clear();
            if (nodesMap.ContainsKey(code))
            {
                pnlCategoryContent.Controls.Add(nodesMap[code]);
            }
        }
        #endregion

        #region Event Handlers
        [ExceptionHandled]
        private void OnItemSelected(object sender, TreeViewEventArgs e)
        {
            lblCategoryInfo.Text = e.Node.Text;
            // The Tag holds the section code that BuildTree assigned.
            ShowControl(e.Node.Tag as String);
        }

        [ExceptionHandled]
        private void OnCommitConfiguration(object sender, EventArgs e)
        {
            // Values must be saved into the object before it is persisted, and setting
            // DialogResult closes the modal dialog.
            SaveControls(configuration);
            configurationManager.Persist(configuration);
            DialogResult = DialogResult.OK;
        }

        [ExceptionHandled]
        private void OnImport(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.AutoUpgradeEnabled = true;
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Filter = "Configuration files (*.xml)|*.xml";
                dlg.FilterIndex = 0;
                dlg.Title = "Choose configuration file to import.";

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The controls are refreshed from the imported object, which becomes the one
                    // that OK saves and persists.
                    configuration = configurationManager.Import(dlg.OpenFile());
                    LoadControls(configuration);
                }
            }
        }

        [ExceptionHandled]
        private void OnExport(object sender, EventArgs e)
        {
            using (var dlg = new SaveFileDialog())
            {
                dlg.AutoUpgradeEnabled = true;
                dlg.CheckPathExists = true;
                dlg.Filter = "Configuration files (*.xml)|*.xml";
                dlg.FilterIndex = 0;
                dlg.Title = "Choose file to export configuration to.";

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Copies the service's exported stream into the chosen file, and both
                    // callbacks passed to CopyTo do nothing.
                    configurationManager.Export().CopyTo(dlg.OpenFile(), x => { }, x => { });
                }
            }
        }
        #endregion

        void IExceptionHandler.Handle(Exception ex)
        {
            // The message box shows only the exception's message, with the form's title as its
            // caption.
            MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components, so only managed disposal releases it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnImport is a local because it only needs its click handler wired. Cancel sets
        /// DialogResult.Cancel and so closes the dialog without saving or persisting.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnExport = new Button();
            this.tvCategories = new TreeView();
            this.pnlCategoryContent = new Panel();
            this.lblCategoryInfo = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            Button btnImport = new Button();
            this.SuspendLayout();
            // 
            // btnImport
            // 
            btnImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnImport.Location = new Point(7, 332);
            btnImport.Name = "btnImport";
            btnImport.Size = new Size(75, 23);
            btnImport.TabIndex = 5;
            btnImport.Text = "Import...";
            btnImport.UseVisualStyleBackColor = true;
            btnImport.Click += new EventHandler(this.OnImport);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnExport.Location = new Point(88, 332);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(75, 23);
            this.btnExport.TabIndex = 6;
            this.btnExport.Text = "Export...";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.OnExport);
            // 
            // tvCategories
            // 
            this.tvCategories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.tvCategories.FullRowSelect = true;
            this.tvCategories.Indent = 20;
            this.tvCategories.ItemHeight = 18;
            this.tvCategories.Location = new Point(7, 7);
            this.tvCategories.Name = "tvCategories";
            this.tvCategories.Size = new Size(156, 319);
            this.tvCategories.TabIndex = 0;
            this.tvCategories.AfterSelect += new TreeViewEventHandler(this.OnItemSelected);
            // 
            // pnlCategoryContent
            // 
            this.pnlCategoryContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlCategoryContent.Location = new Point(169, 50);
            this.pnlCategoryContent.Name = "pnlCategoryContent";
            this.pnlCategoryContent.Size = new Size(308, 276);
            this.pnlCategoryContent.TabIndex = 1;
            // 
            // lblCategoryInfo
            // 
            this.lblCategoryInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCategoryInfo.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.lblCategoryInfo.Location = new Point(169, 7);
            this.lblCategoryInfo.Name = "lblCategoryInfo";
            this.lblCategoryInfo.Size = new Size(308, 40);
            this.lblCategoryInfo.TabIndex = 2;
            this.lblCategoryInfo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(321, 332);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.OnCommitConfiguration);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(402, 332);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // OptionsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 362);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(btnImport);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblCategoryInfo);
            this.Controls.Add(this.pnlCategoryContent);
            this.Controls.Add(this.tvCategories);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.Padding = new Padding(4);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Options";
            this.ResumeLayout(false);
        }
    }
}
