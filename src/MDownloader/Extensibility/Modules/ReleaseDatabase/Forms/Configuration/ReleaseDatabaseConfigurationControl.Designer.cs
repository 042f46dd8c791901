using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;
using MDownloader.Extensibility.Modules.ReleaseDatabase.Engine.Configuration;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms.Configuration {
    public partial class ReleaseDatabaseConfigurationControl : System.Windows.Forms.UserControl, IConfigurator<ReleaseDatabaseSection> {
        #region Initialization

        public ReleaseDatabaseConfigurationControl() {
            InitializeComponent();
        }

        #endregion

        #region "Load" Stuff

        void IConfigurator<ReleaseDatabaseSection>.Load(ReleaseDatabaseSection section) {
            this.tbQueryLimit.Text = section.QueryLimit.ToString();
        }

        #endregion

        #region "Save" Stuff

        void IConfigurator<ReleaseDatabaseSection>.Save(ReleaseDatabaseSection section) {
            if (!this.tbQueryLimit.IsNumberBetween(10, 200)) {
                throw new ConfigurationException("Query limit should be between 10 and 200.");
            }

            section.QueryLimit = this.tbQueryLimit.GetNumber();
        }

        #endregion
    }

    partial class ReleaseDatabaseConfigurationControl {
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.gbResults = new System.Windows.Forms.GroupBox();
            this.tbQueryLimit = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label lblQueryLimit = new System.Windows.Forms.Label();
            this.gbResults.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbResults
            // 
            this.gbResults.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbResults.Controls.Add(this.tbQueryLimit);
            this.gbResults.Controls.Add(lblQueryLimit);
            this.gbResults.Location = new System.Drawing.Point(0, 0);
            this.gbResults.Name = "gbResults";
            this.gbResults.Size = new System.Drawing.Size(304, 48);
            this.gbResults.TabIndex = 2;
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
            // lblQueryLimit
            // 
            lblQueryLimit.AutoSize = true;
            lblQueryLimit.Location = new System.Drawing.Point(22, 22);
            lblQueryLimit.Name = "lblQueryLimit";
            lblQueryLimit.Size = new System.Drawing.Size(154, 13);
            lblQueryLimit.TabIndex = 0;
            lblQueryLimit.Text = "Limit my query results to [items]:";
            // 
            // ReleaseDatabaseConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbResults);
            this.Name = "ReleaseDatabaseConfigurationControl";
            this.Size = new System.Drawing.Size(304, 276);
            this.gbResults.ResumeLayout(false);
            this.gbResults.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Control Declarations

        private System.Windows.Forms.GroupBox gbResults;
        private System.Windows.Forms.TextBox tbQueryLimit;

        private System.ComponentModel.IContainer components;

        #endregion
    }
}
