namespace Html.Downloader.Forms.Options
{
    partial class SchedulerControl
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
            this.btnTaskDown = new System.Windows.Forms.Button();
            this.btnTaskUp = new System.Windows.Forms.Button();
            this.lvTasksPriorities = new System.Windows.Forms.ListView();
            this.btnProviderDown = new System.Windows.Forms.Button();
            this.btnProviderUp = new System.Windows.Forms.Button();
            this.lvProvidersPriorities = new System.Windows.Forms.ListView();
            System.Windows.Forms.GroupBox gbTasksPriorities = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.ColumnHeader chTaskName = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.GroupBox gbProvidersPriorities = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.ColumnHeader chProviderName = new System.Windows.Forms.ColumnHeader();
            gbTasksPriorities.SuspendLayout();
            gbProvidersPriorities.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbTasksPriorities
            // 
            gbTasksPriorities.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbTasksPriorities.Controls.Add(this.btnTaskDown);
            gbTasksPriorities.Controls.Add(this.btnTaskUp);
            gbTasksPriorities.Controls.Add(this.lvTasksPriorities);
            gbTasksPriorities.Location = new System.Drawing.Point(0, 0);
            gbTasksPriorities.Name = "gbTasksPriorities";
            gbTasksPriorities.Size = new System.Drawing.Size(304, 134);
            gbTasksPriorities.TabIndex = 0;
            gbTasksPriorities.TabStop = false;
            gbTasksPriorities.Text = "Tasks\' priorities";
            // 
            // btnTaskDown
            // 
            this.btnTaskDown.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTaskDown.Enabled = false;
            this.btnTaskDown.Location = new System.Drawing.Point(248, 48);
            this.btnTaskDown.Name = "btnTaskDown";
            this.btnTaskDown.Size = new System.Drawing.Size(50, 23);
            this.btnTaskDown.TabIndex = 5;
            this.btnTaskDown.Text = "Down";
            this.btnTaskDown.UseVisualStyleBackColor = true;
            // 
            // btnTaskUp
            // 
            this.btnTaskUp.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTaskUp.Enabled = false;
            this.btnTaskUp.Location = new System.Drawing.Point(248, 19);
            this.btnTaskUp.Name = "btnTaskUp";
            this.btnTaskUp.Size = new System.Drawing.Size(50, 23);
            this.btnTaskUp.TabIndex = 4;
            this.btnTaskUp.Text = "Up";
            this.btnTaskUp.UseVisualStyleBackColor = true;
            // 
            // lvTasksPriorities
            // 
            this.lvTasksPriorities.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvTasksPriorities.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvTasksPriorities.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            chTaskName});
            this.lvTasksPriorities.FullRowSelect = true;
            this.lvTasksPriorities.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvTasksPriorities.Location = new System.Drawing.Point(6, 19);
            this.lvTasksPriorities.MultiSelect = false;
            this.lvTasksPriorities.Name = "lvTasksPriorities";
            this.lvTasksPriorities.Size = new System.Drawing.Size(236, 109);
            this.lvTasksPriorities.TabIndex = 0;
            this.lvTasksPriorities.UseCompatibleStateImageBehavior = false;
            this.lvTasksPriorities.View = System.Windows.Forms.View.Details;
            // 
            // chTaskName
            // 
            chTaskName.Text = "Name";
            chTaskName.Width = 200;
            // 
            // gbProvidersPriorities
            // 
            gbProvidersPriorities.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gbProvidersPriorities.Controls.Add(this.btnProviderDown);
            gbProvidersPriorities.Controls.Add(this.btnProviderUp);
            gbProvidersPriorities.Controls.Add(this.lvProvidersPriorities);
            gbProvidersPriorities.Location = new System.Drawing.Point(0, 140);
            gbProvidersPriorities.Name = "gbProvidersPriority";
            gbProvidersPriorities.Size = new System.Drawing.Size(304, 136);
            gbProvidersPriorities.TabIndex = 1;
            gbProvidersPriorities.TabStop = false;
            gbProvidersPriorities.Text = "Providers\' priorities";
            // 
            // btnProviderDown
            // 
            this.btnProviderDown.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProviderDown.Enabled = false;
            this.btnProviderDown.Location = new System.Drawing.Point(248, 48);
            this.btnProviderDown.Name = "btnProviderDown";
            this.btnProviderDown.Size = new System.Drawing.Size(50, 23);
            this.btnProviderDown.TabIndex = 5;
            this.btnProviderDown.Text = "Down";
            this.btnProviderDown.UseVisualStyleBackColor = true;
            // 
            // btnProviderUp
            // 
            this.btnProviderUp.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProviderUp.Enabled = false;
            this.btnProviderUp.Location = new System.Drawing.Point(248, 19);
            this.btnProviderUp.Name = "btnProviderUp";
            this.btnProviderUp.Size = new System.Drawing.Size(50, 23);
            this.btnProviderUp.TabIndex = 4;
            this.btnProviderUp.Text = "Up";
            this.btnProviderUp.UseVisualStyleBackColor = true;
            // 
            // lvProvidersPriorities
            // 
            this.lvProvidersPriorities.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvProvidersPriorities.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvProvidersPriorities.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            chProviderName});
            this.lvProvidersPriorities.FullRowSelect = true;
            this.lvProvidersPriorities.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvProvidersPriorities.Location = new System.Drawing.Point(6, 19);
            this.lvProvidersPriorities.MultiSelect = false;
            this.lvProvidersPriorities.Name = "lvProvidersPriorities";
            this.lvProvidersPriorities.Size = new System.Drawing.Size(236, 111);
            this.lvProvidersPriorities.TabIndex = 0;
            this.lvProvidersPriorities.UseCompatibleStateImageBehavior = false;
            this.lvProvidersPriorities.View = System.Windows.Forms.View.Details;
            // 
            // chProviderName
            // 
            chProviderName.Text = "Name";
            chProviderName.Width = 200;
            // 
            // SchedulerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(gbProvidersPriorities);
            this.Controls.Add(gbTasksPriorities);
            this.Name = "SchedulerControl";
            this.Size = new System.Drawing.Size(304, 276);
            gbTasksPriorities.ResumeLayout(false);
            gbProvidersPriorities.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView lvTasksPriorities;
        private System.Windows.Forms.Button btnTaskDown;
        private System.Windows.Forms.Button btnTaskUp;
        private System.Windows.Forms.Button btnProviderDown;
        private System.Windows.Forms.Button btnProviderUp;
        private System.Windows.Forms.ListView lvProvidersPriorities;
    }
}
