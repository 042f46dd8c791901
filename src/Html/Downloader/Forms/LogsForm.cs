/*
 * Window with a Logs tab and a Speed tab. The constructor gives the same tags to both: the logs
 * control gets them as they are, and the speed control gets each tag Id parsed as a Guid. A 500 ms
 * timer refreshes the speed chart for as long as the form exists.
 */
using Draridex.Commons.Aspects;
using Draridex.Commons.Downloader.History;
using Draridex.Commons.Logging;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Html.Downloader.Forms
{
    public class LogsForm : Form
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private Draridex.Commons.Forms.Logging.LogsControl ucLogs;
        private Html.Downloader.Forms.SpeedRateControl ucSpeed;
        #endregion
        #region Constructor
        public LogsForm(ILoggingManager service, IHistoryBrowser history, LogSource[] sources, LogTag[] tags)
        {
            InitializeComponent();
            ucLogs.Initialize(service, sources, tags);
            // Every tag Id must be a Guid string, or new Guid throws and construction fails.
            ucSpeed.Initialize(history, tags.Select(x => new Guid(x.Id)).ToArray());
        }
        #endregion
        #region Event handlers
        /// <summary>
        /// The Close button is also the CancelButton, so pressing Escape closes the form as well.
        /// </summary>
        private void OnClose(Object sender, EventArgs e)
        {
            Close();
        }
        private void OnTick(Object sender, EventArgs e)
        {
            // Runs every 500 ms from tmrSpeed. The timer is created in components, so disposing
            // the form stops it.
            ucSpeed.Update();
        }
        #endregion
        #region Helpers
        protected override void Dispose(Boolean disposing)
        {
            if(disposing && this.components != null)
                this.components.Dispose();
            
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ucLogs = new Draridex.Commons.Forms.Logging.LogsControl();
            this.ucSpeed = new Html.Downloader.Forms.SpeedRateControl();
            System.Windows.Forms.Button btnClose = new System.Windows.Forms.Button();
            System.Windows.Forms.TabControl tcMain = new System.Windows.Forms.TabControl();
            System.Windows.Forms.TabPage tpLogs = new System.Windows.Forms.TabPage();
            System.Windows.Forms.TabPage tpSpeed = new System.Windows.Forms.TabPage();
            System.Windows.Forms.Timer tmrSpeed = new System.Windows.Forms.Timer(this.components);
            tcMain.SuspendLayout();
            tpLogs.SuspendLayout();
            tpSpeed.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(502, 232);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 1;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new System.EventHandler(this.OnClose);
            // 
            // tcMain
            // 
            tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            tcMain.Controls.Add(tpLogs);
            tcMain.Controls.Add(tpSpeed);
            tcMain.Location = new System.Drawing.Point(7, 7);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new System.Drawing.Size(570, 219);
            tcMain.TabIndex = 4;
            // 
            // tpLogs
            // 
            tpLogs.Controls.Add(this.ucLogs);
            tpLogs.Location = new System.Drawing.Point(4, 22);
            tpLogs.Name = "tpLogs";
            tpLogs.Padding = new System.Windows.Forms.Padding(3);
            tpLogs.Size = new System.Drawing.Size(562, 193);
            tpLogs.TabIndex = 0;
            tpLogs.Text = "Logs";
            tpLogs.UseVisualStyleBackColor = true;
            // 
            // ucLogs
            // 
            this.ucLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLogs.Location = new System.Drawing.Point(3, 3);
            this.ucLogs.Name = "ucLogs";
            this.ucLogs.Size = new System.Drawing.Size(556, 187);
            this.ucLogs.TabIndex = 3;
            // 
            // tpSpeed
            // 
            tpSpeed.Controls.Add(this.ucSpeed);
            tpSpeed.Location = new System.Drawing.Point(4, 22);
            tpSpeed.Name = "tpSpeed";
            tpSpeed.Padding = new System.Windows.Forms.Padding(3);
            tpSpeed.Size = new System.Drawing.Size(562, 193);
            tpSpeed.TabIndex = 1;
            tpSpeed.Text = "Speed";
            tpSpeed.UseVisualStyleBackColor = true;
            // 
            // tmrSpeed
            // 
            tmrSpeed.Enabled = true;
            tmrSpeed.Interval = 500;
            tmrSpeed.Tick += new System.EventHandler(this.OnTick);
            // 
            // ucSpeed
            // 
            this.ucSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSpeed.Location = new System.Drawing.Point(3, 3);
            this.ucSpeed.Name = "ucSpeed";
            this.ucSpeed.Size = new System.Drawing.Size(556, 187);
            this.ucSpeed.TabIndex = 0;
            // 
            // LogsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnClose;
            this.ClientSize = new System.Drawing.Size(584, 262);
            this.Controls.Add(tcMain);
            this.Controls.Add(btnClose);
            this.MinimumSize = new System.Drawing.Size(600, 300);
            this.Name = "LogsForm";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Logs and statistics";
            tcMain.ResumeLayout(false);
            tpLogs.ResumeLayout(false);
            tpSpeed.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
