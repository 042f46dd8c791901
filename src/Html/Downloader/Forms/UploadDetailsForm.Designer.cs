namespace Html.Downloader.Forms
{
    partial class UploadDetailsForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnFilesRemove = new System.Windows.Forms.Button();
            this.btnFilesAdd = new System.Windows.Forms.Button();
            this.lvFiles = new Draridex.Commons.Forms.FlickerlessListView();
            this.chFilesName = new System.Windows.Forms.ColumnHeader();
            this.btnProvidersRemove = new System.Windows.Forms.Button();
            this.btnProvidersAdd = new System.Windows.Forms.Button();
            this.lvProviders = new Draridex.Commons.Forms.FlickerlessListView();
            this.lvLinks = new Draridex.Commons.Forms.FlickerlessListView();
            this.chLinksName = new System.Windows.Forms.ColumnHeader();
            this.ctxLinks = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxLinksOpenInBrowser = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxLinksCopyToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.tbName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            System.Windows.Forms.TabControl tcMain = new System.Windows.Forms.TabControl();
            System.Windows.Forms.TabPage tpFiles = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ColumnHeader chFilesSize = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.TabPage tpProviders = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ColumnHeader chProvidersName = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader chProvidersAccount = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.TabPage tpLinks = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ColumnHeader chLinksFile = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader chLinksAccount = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader chLinksStatus = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.Label lblName = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox gbBasicInformation = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Button btnClose = new System.Windows.Forms.Button();
            tcMain.SuspendLayout();
            tpFiles.SuspendLayout();
            tpProviders.SuspendLayout();
            tpLinks.SuspendLayout();
            this.ctxLinks.SuspendLayout();
            gbBasicInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            tcMain.Controls.Add(tpFiles);
            tcMain.Controls.Add(tpProviders);
            tcMain.Controls.Add(tpLinks);
            tcMain.Location = new System.Drawing.Point(7, 61);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new System.Drawing.Size(570, 265);
            tcMain.TabIndex = 1;
            // 
            // tpFiles
            // 
            tpFiles.Controls.Add(this.btnFilesRemove);
            tpFiles.Controls.Add(this.btnFilesAdd);
            tpFiles.Controls.Add(this.lvFiles);
            tpFiles.Location = new System.Drawing.Point(4, 22);
            tpFiles.Name = "tpFiles";
            tpFiles.Padding = new System.Windows.Forms.Padding(3);
            tpFiles.Size = new System.Drawing.Size(562, 239);
            tpFiles.TabIndex = 0;
            tpFiles.Text = "Files";
            tpFiles.UseVisualStyleBackColor = true;
            // 
            // btnFilesRemove
            // 
            this.btnFilesRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnFilesRemove.Enabled = false;
            this.btnFilesRemove.Location = new System.Drawing.Point(87, 210);
            this.btnFilesRemove.Name = "btnFilesRemove";
            this.btnFilesRemove.Size = new System.Drawing.Size(75, 23);
            this.btnFilesRemove.TabIndex = 2;
            this.btnFilesRemove.Text = "Remove";
            this.btnFilesRemove.UseVisualStyleBackColor = true;
            this.btnFilesRemove.Click += new System.EventHandler(this.OnFileRemove);
            // 
            // btnFilesAdd
            // 
            this.btnFilesAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnFilesAdd.Location = new System.Drawing.Point(6, 210);
            this.btnFilesAdd.Name = "btnFilesAdd";
            this.btnFilesAdd.Size = new System.Drawing.Size(75, 23);
            this.btnFilesAdd.TabIndex = 1;
            this.btnFilesAdd.Text = "Add";
            this.btnFilesAdd.UseVisualStyleBackColor = true;
            this.btnFilesAdd.Click += new System.EventHandler(this.OnFileAdd);
            // 
            // lvFiles
            // 
            this.lvFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvFiles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chFilesName,
            chFilesSize});
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.Location = new System.Drawing.Point(6, 6);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(550, 198);
            this.lvFiles.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvFiles.TabIndex = 0;
            this.lvFiles.UseCompatibleStateImageBehavior = false;
            this.lvFiles.View = System.Windows.Forms.View.Details;
            // 
            // chFilesName
            // 
            this.chFilesName.Text = "Name";
            this.chFilesName.Width = 430;
            // 
            // chFilesSize
            // 
            chFilesSize.Text = "Size [MB]";
            chFilesSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            chFilesSize.Width = 90;
            // 
            // tpProviders
            // 
            tpProviders.Controls.Add(this.btnProvidersRemove);
            tpProviders.Controls.Add(this.btnProvidersAdd);
            tpProviders.Controls.Add(this.lvProviders);
            tpProviders.Location = new System.Drawing.Point(4, 22);
            tpProviders.Name = "tpProviders";
            tpProviders.Padding = new System.Windows.Forms.Padding(3);
            tpProviders.Size = new System.Drawing.Size(562, 239);
            tpProviders.TabIndex = 1;
            tpProviders.Text = "Providers";
            tpProviders.UseVisualStyleBackColor = true;
            // 
            // btnProvidersRemove
            // 
            this.btnProvidersRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnProvidersRemove.Enabled = false;
            this.btnProvidersRemove.Location = new System.Drawing.Point(87, 210);
            this.btnProvidersRemove.Name = "btnProvidersRemove";
            this.btnProvidersRemove.Size = new System.Drawing.Size(75, 23);
            this.btnProvidersRemove.TabIndex = 4;
            this.btnProvidersRemove.Text = "Remove";
            this.btnProvidersRemove.UseVisualStyleBackColor = true;
            this.btnProvidersRemove.Click += new System.EventHandler(this.OnProviderRemove);
            // 
            // btnProvidersAdd
            // 
            this.btnProvidersAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnProvidersAdd.Location = new System.Drawing.Point(6, 210);
            this.btnProvidersAdd.Name = "btnProvidersAdd";
            this.btnProvidersAdd.Size = new System.Drawing.Size(75, 23);
            this.btnProvidersAdd.TabIndex = 3;
            this.btnProvidersAdd.Text = "Add";
            this.btnProvidersAdd.UseVisualStyleBackColor = true;
            this.btnProvidersAdd.Click += new System.EventHandler(this.OnProviderAdd);
            // 
            // lvProviders
            // 
            this.lvProviders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvProviders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvProviders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            chProvidersName,
            chProvidersAccount});
            this.lvProviders.FullRowSelect = true;
            this.lvProviders.Location = new System.Drawing.Point(6, 6);
            this.lvProviders.Name = "lvProviders";
            this.lvProviders.Size = new System.Drawing.Size(550, 198);
            this.lvProviders.TabIndex = 0;
            this.lvProviders.UseCompatibleStateImageBehavior = false;
            this.lvProviders.View = System.Windows.Forms.View.Details;
            // 
            // chProvidersName
            // 
            chProvidersName.Text = "Name";
            chProvidersName.Width = 125;
            // 
            // chProvidersAccount
            // 
            chProvidersAccount.Text = "Account";
            chProvidersAccount.Width = 125;
            // 
            // tpLinks
            // 
            tpLinks.Controls.Add(this.lvLinks);
            tpLinks.Location = new System.Drawing.Point(4, 22);
            tpLinks.Name = "tpLinks";
            tpLinks.Padding = new System.Windows.Forms.Padding(3);
            tpLinks.Size = new System.Drawing.Size(562, 239);
            tpLinks.TabIndex = 2;
            tpLinks.Text = "Links";
            tpLinks.UseVisualStyleBackColor = true;
            // 
            // lvLinks
            // 
            this.lvLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvLinks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvLinks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chLinksName,
            chLinksFile,
            chLinksAccount,
            chLinksStatus});
            this.lvLinks.ContextMenuStrip = this.ctxLinks;
            this.lvLinks.FullRowSelect = true;
            this.lvLinks.Location = new System.Drawing.Point(6, 6);
            this.lvLinks.Name = "lvLinks";
            this.lvLinks.Size = new System.Drawing.Size(550, 227);
            this.lvLinks.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvLinks.TabIndex = 0;
            this.lvLinks.UseCompatibleStateImageBehavior = false;
            this.lvLinks.View = System.Windows.Forms.View.Details;
            // 
            // chLinksName
            // 
            this.chLinksName.Text = "Name";
            this.chLinksName.Width = 195;
            // 
            // chLinksFile
            // 
            chLinksFile.Text = "File";
            chLinksFile.Width = 150;
            // 
            // chLinksAccount
            // 
            chLinksAccount.Text = "Account";
            chLinksAccount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            chLinksAccount.Width = 100;
            // 
            // chLinksStatus
            // 
            chLinksStatus.Text = "Status";
            chLinksStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            chLinksStatus.Width = 80;
            // 
            // ctxLinks
            // 
            this.ctxLinks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxLinksOpenInBrowser,
            this.ctxLinksCopyToClipboard});
            this.ctxLinks.Name = "ctxLinks";
            this.ctxLinks.Size = new System.Drawing.Size(205, 48);
            // 
            // ctxLinksOpenInBrowser
            // 
            this.ctxLinksOpenInBrowser.Name = "ctxLinksOpenInBrowser";
            this.ctxLinksOpenInBrowser.Size = new System.Drawing.Size(204, 22);
            this.ctxLinksOpenInBrowser.Text = "Open link in browser";
            // 
            // ctxLinksCopyToClipboard
            // 
            this.ctxLinksCopyToClipboard.Name = "ctxLinksCopyToClipboard";
            this.ctxLinksCopyToClipboard.Size = new System.Drawing.Size(204, 22);
            this.ctxLinksCopyToClipboard.Text = "Copy link(s) to clipboard";
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new System.Drawing.Point(6, 22);
            lblName.Name = "lblName";
            lblName.Size = new System.Drawing.Size(38, 13);
            lblName.TabIndex = 2;
            lblName.Text = "Name:";
            // 
            // gbBasicInformation
            // 
            gbBasicInformation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            gbBasicInformation.Controls.Add(lblName);
            gbBasicInformation.Controls.Add(this.tbName);
            gbBasicInformation.Location = new System.Drawing.Point(7, 7);
            gbBasicInformation.Name = "gbBasicInformation";
            gbBasicInformation.Size = new System.Drawing.Size(570, 48);
            gbBasicInformation.TabIndex = 0;
            gbBasicInformation.TabStop = false;
            gbBasicInformation.Text = "Basic information";
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.Location = new System.Drawing.Point(75, 19);
            this.tbName.MaxLength = 100;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(489, 20);
            this.tbName.TabIndex = 3;
            // 
            // btnClose
            // 
            btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnClose.Location = new System.Drawing.Point(502, 332);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 3;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(421, 332);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnCommit);
            // 
            // UploadDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 362);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(btnClose);
            this.Controls.Add(tcMain);
            this.Controls.Add(gbBasicInformation);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadDetailsForm";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Upload details";
            tcMain.ResumeLayout(false);
            tpFiles.ResumeLayout(false);
            tpProviders.ResumeLayout(false);
            tpLinks.ResumeLayout(false);
            this.ctxLinks.ResumeLayout(false);
            gbBasicInformation.ResumeLayout(false);
            gbBasicInformation.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox tbName;
        private Draridex.Commons.Forms.FlickerlessListView lvFiles;
        private System.Windows.Forms.Button btnFilesAdd;
        private System.Windows.Forms.Button btnFilesRemove;
        private System.Windows.Forms.ColumnHeader chFilesName;
        private Draridex.Commons.Forms.FlickerlessListView lvProviders;
        private System.Windows.Forms.Button btnProvidersRemove;
        private System.Windows.Forms.Button btnProvidersAdd;
        private Draridex.Commons.Forms.FlickerlessListView lvLinks;
        private System.Windows.Forms.ColumnHeader chLinksName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ContextMenuStrip ctxLinks;
        private System.Windows.Forms.ToolStripMenuItem ctxLinksOpenInBrowser;
        private System.Windows.Forms.ToolStripMenuItem ctxLinksCopyToClipboard;
    }
}
