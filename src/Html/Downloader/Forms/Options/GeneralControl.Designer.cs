namespace Html.Downloader.Forms.Options
{
    partial class GeneralControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBrowseForNewDownloadedFiles = new System.Windows.Forms.Button();
            this.tbNewDownloadedFiles = new System.Windows.Forms.TextBox();
            this.cbPutNewDownloadedFiles = new System.Windows.Forms.CheckBox();
            this.cbStartDownloadingAdded = new System.Windows.Forms.CheckBox();
            this.cbResumeDownloadingAtStartup = new System.Windows.Forms.CheckBox();
            this.cbAppearanceColouring = new System.Windows.Forms.CheckBox();
            this.cbBeepOnCaptcha = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.GroupBox gbLocationNewDownloadedFiles = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.GroupBox gbBehaviour = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.GroupBox gbAppearance = new System.Windows.Forms.GroupBox();
            gbLocationNewDownloadedFiles.SuspendLayout();
            gbBehaviour.SuspendLayout();
            gbAppearance.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbLocationNewDownloadedFiles
            // 
            gbLocationNewDownloadedFiles.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbLocationNewDownloadedFiles.Controls.Add(this.btnBrowseForNewDownloadedFiles);
            gbLocationNewDownloadedFiles.Controls.Add(this.tbNewDownloadedFiles);
            gbLocationNewDownloadedFiles.Controls.Add(this.cbPutNewDownloadedFiles);
            gbLocationNewDownloadedFiles.Location = new System.Drawing.Point(0, 0);
            gbLocationNewDownloadedFiles.Name = "gbLocationNewDownloadedFiles";
            gbLocationNewDownloadedFiles.Size = new System.Drawing.Size(304, 74);
            gbLocationNewDownloadedFiles.TabIndex = 0;
            gbLocationNewDownloadedFiles.TabStop = false;
            gbLocationNewDownloadedFiles.Text = "Location of downloaded files";
            // 
            // btnBrowseForNewDownloadedFiles
            // 
            this.btnBrowseForNewDownloadedFiles.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseForNewDownloadedFiles.Enabled = false;
            this.btnBrowseForNewDownloadedFiles.Location = new System.Drawing.Point(268, 42);
            this.btnBrowseForNewDownloadedFiles.Name = "btnBrowseForNewDownloadedFiles";
            this.btnBrowseForNewDownloadedFiles.Size = new System.Drawing.Size(30, 20);
            this.btnBrowseForNewDownloadedFiles.TabIndex = 2;
            this.btnBrowseForNewDownloadedFiles.Text = "...";
            this.btnBrowseForNewDownloadedFiles.UseVisualStyleBackColor = true;
            this.btnBrowseForNewDownloadedFiles.Click += new System.EventHandler(this.OnDestinationPlaceBrowse);
            // 
            // tbNewDownloadedFiles
            // 
            this.tbNewDownloadedFiles.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNewDownloadedFiles.Enabled = false;
            this.tbNewDownloadedFiles.Location = new System.Drawing.Point(6, 42);
            this.tbNewDownloadedFiles.Name = "tbNewDownloadedFiles";
            this.tbNewDownloadedFiles.ReadOnly = true;
            this.tbNewDownloadedFiles.Size = new System.Drawing.Size(256, 20);
            this.tbNewDownloadedFiles.TabIndex = 1;
            // 
            // cbPutNewDownloadedFiles
            // 
            this.cbPutNewDownloadedFiles.AutoSize = true;
            this.cbPutNewDownloadedFiles.Location = new System.Drawing.Point(6, 19);
            this.cbPutNewDownloadedFiles.Name = "cbPutNewDownloadedFiles";
            this.cbPutNewDownloadedFiles.Size = new System.Drawing.Size(161, 17);
            this.cbPutNewDownloadedFiles.TabIndex = 0;
            this.cbPutNewDownloadedFiles.Text = "Put new downloaded files in:";
            this.cbPutNewDownloadedFiles.UseVisualStyleBackColor = true;
            this.cbPutNewDownloadedFiles.CheckedChanged += new System.EventHandler(this.OnDestinationFolderAvailabilityChanged);
            // 
            // gbBehaviour
            // 
            gbBehaviour.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbBehaviour.Controls.Add(this.cbBeepOnCaptcha);
            gbBehaviour.Controls.Add(this.cbStartDownloadingAdded);
            gbBehaviour.Controls.Add(this.cbResumeDownloadingAtStartup);
            gbBehaviour.Location = new System.Drawing.Point(0, 80);
            gbBehaviour.Name = "gbBehaviour";
            gbBehaviour.Size = new System.Drawing.Size(304, 86);
            gbBehaviour.TabIndex = 1;
            gbBehaviour.TabStop = false;
            gbBehaviour.Text = "Behaviour";
            // 
            // cbStartDownloadingAdded
            // 
            this.cbStartDownloadingAdded.AutoSize = true;
            this.cbStartDownloadingAdded.Location = new System.Drawing.Point(6, 42);
            this.cbStartDownloadingAdded.Name = "cbStartDownloadingAdded";
            this.cbStartDownloadingAdded.Size = new System.Drawing.Size(234, 17);
            this.cbStartDownloadingAdded.TabIndex = 1;
            this.cbStartDownloadingAdded.Text = "Automatically start downloading added items";
            this.cbStartDownloadingAdded.UseVisualStyleBackColor = true;
            // 
            // cbResumeDownloadingAtStartup
            // 
            this.cbResumeDownloadingAtStartup.AutoSize = true;
            this.cbResumeDownloadingAtStartup.Location = new System.Drawing.Point(6, 19);
            this.cbResumeDownloadingAtStartup.Name = "cbResumeDownloadingAtStartup";
            this.cbResumeDownloadingAtStartup.Size = new System.Drawing.Size(215, 17);
            this.cbResumeDownloadingAtStartup.TabIndex = 0;
            this.cbResumeDownloadingAtStartup.Text = "Resume downloading all items at startup";
            this.cbResumeDownloadingAtStartup.UseVisualStyleBackColor = true;
            // 
            // gbAppearance
            // 
            gbAppearance.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbAppearance.Controls.Add(this.cbAppearanceColouring);
            gbAppearance.Location = new System.Drawing.Point(0, 172);
            gbAppearance.Name = "gbAppearance";
            gbAppearance.Size = new System.Drawing.Size(304, 104);
            gbAppearance.TabIndex = 2;
            gbAppearance.TabStop = false;
            gbAppearance.Text = "Appearance";
            // 
            // cbAppearanceColouring
            // 
            this.cbAppearanceColouring.AutoSize = true;
            this.cbAppearanceColouring.Location = new System.Drawing.Point(6, 19);
            this.cbAppearanceColouring.Name = "cbAppearanceColouring";
            this.cbAppearanceColouring.Size = new System.Drawing.Size(127, 17);
            this.cbAppearanceColouring.TabIndex = 0;
            this.cbAppearanceColouring.Text = "Enable item colouring";
            this.cbAppearanceColouring.UseVisualStyleBackColor = true;
            // 
            // cbBeepOnCaptcha
            // 
            this.cbBeepOnCaptcha.AutoSize = true;
            this.cbBeepOnCaptcha.Location = new System.Drawing.Point(6, 65);
            this.cbBeepOnCaptcha.Name = "cbBeepOnCaptcha";
            this.cbBeepOnCaptcha.Size = new System.Drawing.Size(108, 17);
            this.cbBeepOnCaptcha.TabIndex = 2;
            this.cbBeepOnCaptcha.Text = "Beep on captcha";
            this.cbBeepOnCaptcha.UseVisualStyleBackColor = true;
            // 
            // GeneralControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(gbAppearance);
            this.Controls.Add(gbBehaviour);
            this.Controls.Add(gbLocationNewDownloadedFiles);
            this.Name = "GeneralControl";
            this.Size = new System.Drawing.Size(304, 276);
            gbLocationNewDownloadedFiles.ResumeLayout(false);
            gbLocationNewDownloadedFiles.PerformLayout();
            gbBehaviour.ResumeLayout(false);
            gbBehaviour.PerformLayout();
            gbAppearance.ResumeLayout(false);
            gbAppearance.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox tbNewDownloadedFiles;
        private System.Windows.Forms.CheckBox cbPutNewDownloadedFiles;
        private System.Windows.Forms.Button btnBrowseForNewDownloadedFiles;
        private System.Windows.Forms.CheckBox cbResumeDownloadingAtStartup;
        private System.Windows.Forms.CheckBox cbStartDownloadingAdded;
        private System.Windows.Forms.CheckBox cbAppearanceColouring;
        private System.Windows.Forms.CheckBox cbBeepOnCaptcha;

    }
}
