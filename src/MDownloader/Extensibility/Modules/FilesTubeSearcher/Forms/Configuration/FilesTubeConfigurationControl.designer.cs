using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Configuration
{
    public partial class FilesTubeConfigurationControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAuthenticationVerifyKey = new System.Windows.Forms.Button();
            this.lnkGetKey = new System.Windows.Forms.LinkLabel();
            this.tbAuthenticationKey = new System.Windows.Forms.TextBox();
            this.rbAuthenticationAccount = new System.Windows.Forms.RadioButton();
            this.rbAuthenticationAnoynmous = new System.Windows.Forms.RadioButton();
            this.rbCacheEnabled = new System.Windows.Forms.RadioButton();
            this.rbCacheDisabled = new System.Windows.Forms.RadioButton();
            this.gbResults = new System.Windows.Forms.GroupBox();
            this.tbQueryLimit = new System.Windows.Forms.TextBox();
            System.Windows.Forms.GroupBox gbAuthentication = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label lblQueryLimit = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox gbCaching = new System.Windows.Forms.GroupBox();
            gbAuthentication.SuspendLayout();
            gbCaching.SuspendLayout();
            this.gbResults.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbAuthentication
            // 
            gbAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbAuthentication.Controls.Add(this.btnAuthenticationVerifyKey);
            gbAuthentication.Controls.Add(this.lnkGetKey);
            gbAuthentication.Controls.Add(this.tbAuthenticationKey);
            gbAuthentication.Controls.Add(this.rbAuthenticationAccount);
            gbAuthentication.Controls.Add(this.rbAuthenticationAnoynmous);
            gbAuthentication.Location = new System.Drawing.Point(0, 0);
            gbAuthentication.Name = "gbAuthentication";
            gbAuthentication.Size = new System.Drawing.Size(304, 111);
            gbAuthentication.TabIndex = 0;
            gbAuthentication.TabStop = false;
            gbAuthentication.Text = "Authentication";
            // 
            // btnAuthenticationVerifyKey
            // 
            this.btnAuthenticationVerifyKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAuthenticationVerifyKey.Enabled = false;
            this.btnAuthenticationVerifyKey.Location = new System.Drawing.Point(244, 79);
            this.btnAuthenticationVerifyKey.Name = "btnAuthenticationVerifyKey";
            this.btnAuthenticationVerifyKey.Size = new System.Drawing.Size(50, 20);
            this.btnAuthenticationVerifyKey.TabIndex = 4;
            this.btnAuthenticationVerifyKey.Text = "Verify";
            this.btnAuthenticationVerifyKey.UseVisualStyleBackColor = true;
            this.btnAuthenticationVerifyKey.Click += new System.EventHandler(this.OnVerifyPrivateKey);
            // 
            // lnkGetKey
            // 
            this.lnkGetKey.AutoSize = true;
            this.lnkGetKey.Location = new System.Drawing.Point(202, 58);
            this.lnkGetKey.Name = "lnkGetKey";
            this.lnkGetKey.Size = new System.Drawing.Size(53, 13);
            this.lnkGetKey.TabIndex = 2;
            this.lnkGetKey.TabStop = true;
            this.lnkGetKey.Text = "Get key...";
            this.lnkGetKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnGetKey);
            // 
            // tbAuthenticationKey
            // 
            this.tbAuthenticationKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAuthenticationKey.Enabled = false;
            this.tbAuthenticationKey.Location = new System.Drawing.Point(25, 79);
            this.tbAuthenticationKey.MaxLength = 128;
            this.tbAuthenticationKey.Name = "tbAuthenticationKey";
            this.tbAuthenticationKey.Size = new System.Drawing.Size(213, 20);
            this.tbAuthenticationKey.TabIndex = 3;
            this.tbAuthenticationKey.TextChanged += new System.EventHandler(this.OnAuthenticationKeyChanged);
            this.tbAuthenticationKey.EnabledChanged += new System.EventHandler(this.OnAuthenticationKeyChanged);
            // 
            // rbAuthenticationAccount
            // 
            this.rbAuthenticationAccount.AutoSize = true;
            this.rbAuthenticationAccount.Location = new System.Drawing.Point(6, 56);
            this.rbAuthenticationAccount.Name = "rbAuthenticationAccount";
            this.rbAuthenticationAccount.Size = new System.Drawing.Size(190, 17);
            this.rbAuthenticationAccount.TabIndex = 1;
            this.rbAuthenticationAccount.TabStop = true;
            this.rbAuthenticationAccount.Text = "Use my existing FilesTube API key:";
            this.rbAuthenticationAccount.UseVisualStyleBackColor = true;
            this.rbAuthenticationAccount.CheckedChanged += new System.EventHandler(this.OnAuthenticationMethodChanged);
            // 
            // rbAuthenticationAnoynmous
            // 
            this.rbAuthenticationAnoynmous.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAuthenticationAnoynmous.Checked = true;
            this.rbAuthenticationAnoynmous.Location = new System.Drawing.Point(6, 19);
            this.rbAuthenticationAnoynmous.Name = "rbAuthenticationAnoynmous";
            this.rbAuthenticationAnoynmous.Size = new System.Drawing.Size(292, 31);
            this.rbAuthenticationAnoynmous.TabIndex = 0;
            this.rbAuthenticationAnoynmous.TabStop = true;
            this.rbAuthenticationAnoynmous.Text = "I want to use it anonymously and I am aware that all users can perform only 10.000" +
                " queries per day.";
            this.rbAuthenticationAnoynmous.UseVisualStyleBackColor = true;
            this.rbAuthenticationAnoynmous.CheckedChanged += new System.EventHandler(this.OnAuthenticationMethodChanged);
            // 
            // lblQueryLimit
            // 
            lblQueryLimit.AutoSize = true;
            lblQueryLimit.Location = new System.Drawing.Point(22, 22);
            lblQueryLimit.Name = "lblQueryLimit";
            lblQueryLimit.Size = new System.Drawing.Size(154, 13);
            lblQueryLimit.TabIndex = 0;
            lblQueryLimit.Text = "Limit my query results to [items]:";
            // 
            // gbCaching
            // 
            gbCaching.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbCaching.Controls.Add(this.rbCacheEnabled);
            gbCaching.Controls.Add(this.rbCacheDisabled);
            gbCaching.Location = new System.Drawing.Point(0, 171);
            gbCaching.Name = "gbCaching";
            gbCaching.Size = new System.Drawing.Size(304, 105);
            gbCaching.TabIndex = 2;
            gbCaching.TabStop = false;
            gbCaching.Text = "Caching";
            // 
            // rbCacheEnabled
            // 
            this.rbCacheEnabled.AutoSize = true;
            this.rbCacheEnabled.Location = new System.Drawing.Point(6, 42);
            this.rbCacheEnabled.Name = "rbCacheEnabled";
            this.rbCacheEnabled.Size = new System.Drawing.Size(66, 17);
            this.rbCacheEnabled.TabIndex = 1;
            this.rbCacheEnabled.Text = "Enable it";
            this.rbCacheEnabled.UseVisualStyleBackColor = true;
            // 
            // rbCacheDisabled
            // 
            this.rbCacheDisabled.AutoSize = true;
            this.rbCacheDisabled.Checked = true;
            this.rbCacheDisabled.Location = new System.Drawing.Point(6, 19);
            this.rbCacheDisabled.Name = "rbCacheDisabled";
            this.rbCacheDisabled.Size = new System.Drawing.Size(120, 17);
            this.rbCacheDisabled.TabIndex = 0;
            this.rbCacheDisabled.TabStop = true;
            this.rbCacheDisabled.Text = "I don\'t want to use it";
            this.rbCacheDisabled.UseVisualStyleBackColor = true;
            // 
            // gbResults
            // 
            this.gbResults.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbResults.Controls.Add(this.tbQueryLimit);
            this.gbResults.Controls.Add(lblQueryLimit);
            this.gbResults.Location = new System.Drawing.Point(0, 117);
            this.gbResults.Name = "gbResults";
            this.gbResults.Size = new System.Drawing.Size(304, 48);
            this.gbResults.TabIndex = 1;
            this.gbResults.TabStop = false;
            this.gbResults.Text = "Results";
            // 
            // tbQueryLimit
            // 
            this.tbQueryLimit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbQueryLimit.Location = new System.Drawing.Point(244, 19);
            this.tbQueryLimit.MaxLength = 3;
            this.tbQueryLimit.Name = "tbQueryLimit";
            this.tbQueryLimit.Size = new System.Drawing.Size(54, 20);
            this.tbQueryLimit.TabIndex = 1;
            this.tbQueryLimit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // FilesTubeConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(gbCaching);
            this.Controls.Add(this.gbResults);
            this.Controls.Add(gbAuthentication);
            this.Name = "FilesTubeConfigurationControl";
            this.Size = new System.Drawing.Size(304, 276);
            gbAuthentication.ResumeLayout(false);
            gbAuthentication.PerformLayout();
            gbCaching.ResumeLayout(false);
            gbCaching.PerformLayout();
            this.gbResults.ResumeLayout(false);
            this.gbResults.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton rbAuthenticationAccount;
        private System.Windows.Forms.RadioButton rbAuthenticationAnoynmous;
        private System.Windows.Forms.TextBox tbAuthenticationKey;
        private System.Windows.Forms.LinkLabel lnkGetKey;
        private System.Windows.Forms.Button btnAuthenticationVerifyKey;
        private System.Windows.Forms.GroupBox gbResults;
        private System.Windows.Forms.TextBox tbQueryLimit;
        private System.Windows.Forms.RadioButton rbCacheEnabled;
        private System.Windows.Forms.RadioButton rbCacheDisabled;

    }
}
