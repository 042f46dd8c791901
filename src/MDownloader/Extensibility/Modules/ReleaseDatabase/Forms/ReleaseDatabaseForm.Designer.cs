using System;
using System.Windows.Forms;

namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms {
  partial class ReleaseDatabaseForm {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.Label lblFilterPublished;
      System.Windows.Forms.Label lblQueryText;
      System.Windows.Forms.Button btnSearch;
      System.Windows.Forms.ColumnHeader chPublished;
      System.Windows.Forms.Label lblProvider;
      System.Windows.Forms.ColumnHeader chGroup;
      System.Windows.Forms.Label lblGroup;
      System.Windows.Forms.ToolStripSeparator ctxReleasesSep01;
      System.Windows.Forms.ToolStripMenuItem ctxReleasesGroupBy;
      this.ctxReleasesGroupByCategory = new System.Windows.Forms.ToolStripMenuItem();
      this.ctxReleasesGroupByGroup = new System.Windows.Forms.ToolStripMenuItem();
      System.Windows.Forms.ColumnHeader chCategory;
      this.gbFilter = new System.Windows.Forms.GroupBox();
      this.cmbGroup = new System.Windows.Forms.ComboBox();
      this.cmbProvider = new System.Windows.Forms.ComboBox();
      this.dtpFilterPublished = new System.Windows.Forms.DateTimePicker();
      this.tbQueryText = new System.Windows.Forms.TextBox();
      this.gbReleases = new System.Windows.Forms.GroupBox();
      this.btnMore = new System.Windows.Forms.Button();
      this.lvReleases = new Draridex.Commons.Forms.FlickerlessListView();
      this.chTitle = new System.Windows.Forms.ColumnHeader();
      this.ctxReleases = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.ctxReleasesCopy = new System.Windows.Forms.ToolStripMenuItem();
      this.ctxReleasesSearch = new System.Windows.Forms.ToolStripMenuItem();
      this.btnBreak = new System.Windows.Forms.Button();
      this.btnClose = new System.Windows.Forms.Button();
      this.lblProgress = new System.Windows.Forms.Label();
      lblFilterPublished = new System.Windows.Forms.Label();
      lblQueryText = new System.Windows.Forms.Label();
      btnSearch = new System.Windows.Forms.Button();
      chPublished = new System.Windows.Forms.ColumnHeader();
      lblProvider = new System.Windows.Forms.Label();
      chGroup = new System.Windows.Forms.ColumnHeader();
      lblGroup = new System.Windows.Forms.Label();
      ctxReleasesSep01 = new System.Windows.Forms.ToolStripSeparator();
      ctxReleasesGroupBy = new System.Windows.Forms.ToolStripMenuItem();
      chCategory = new System.Windows.Forms.ColumnHeader();
      this.gbFilter.SuspendLayout();
      this.gbReleases.SuspendLayout();
      this.ctxReleases.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblFilterPublished
      // 
      lblFilterPublished.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      lblFilterPublished.AutoSize = true;
      lblFilterPublished.Location = new System.Drawing.Point(418, 16);
      lblFilterPublished.Name = "lblFilterPublished";
      lblFilterPublished.Size = new System.Drawing.Size(104, 13);
      lblFilterPublished.TabIndex = 4;
      lblFilterPublished.Text = "Was published after:";
      // 
      // lblQueryText
      // 
      lblQueryText.AutoSize = true;
      lblQueryText.Location = new System.Drawing.Point(3, 16);
      lblQueryText.Name = "lblQueryText";
      lblQueryText.Size = new System.Drawing.Size(71, 13);
      lblQueryText.TabIndex = 0;
      lblQueryText.Text = "Contains text:";
      // 
      // btnSearch
      // 
      btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      btnSearch.Location = new System.Drawing.Point(639, 30);
      btnSearch.Name = "btnSearch";
      btnSearch.Size = new System.Drawing.Size(75, 23);
      btnSearch.TabIndex = 6;
      btnSearch.Text = "Search";
      btnSearch.UseVisualStyleBackColor = true;
      btnSearch.Click += new System.EventHandler(OnSearch);
      // 
      // chPublished
      // 
      chPublished.Text = "Published";
      chPublished.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      chPublished.Width = 120;
      // 
      // lblProvider
      // 
      lblProvider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      lblProvider.AutoSize = true;
      lblProvider.Location = new System.Drawing.Point(332, 16);
      lblProvider.Name = "lblProvider";
      lblProvider.Size = new System.Drawing.Size(49, 13);
      lblProvider.TabIndex = 2;
      lblProvider.Text = "Provider:";
      // 
      // chGroup
      // 
      chGroup.Text = "Group";
      chGroup.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      chGroup.Width = 100;
      // 
      // lblGroup
      // 
      lblGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      lblGroup.AutoSize = true;
      lblGroup.Location = new System.Drawing.Point(216, 16);
      lblGroup.Name = "lblGroup";
      lblGroup.Size = new System.Drawing.Size(39, 13);
      lblGroup.TabIndex = 7;
      lblGroup.Text = "Group:";
      // 
      // ctxReleasesSep01
      // 
      ctxReleasesSep01.Name = "ctxReleasesSep01";
      ctxReleasesSep01.Size = new System.Drawing.Size(149, 6);
      // 
      // ctxReleasesGroupBy
      // 
      ctxReleasesGroupBy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxReleasesGroupByCategory,
            this.ctxReleasesGroupByGroup});
      ctxReleasesGroupBy.Name = "ctxReleasesGroupBy";
      ctxReleasesGroupBy.Size = new System.Drawing.Size(152, 22);
      ctxReleasesGroupBy.Text = "Group by";
      // 
      // ctxReleasesGroupByCategory
      // 
      this.ctxReleasesGroupByCategory.Checked = true;
      this.ctxReleasesGroupByCategory.CheckOnClick = true;
      this.ctxReleasesGroupByCategory.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ctxReleasesGroupByCategory.Name = "ctxReleasesGroupByCategory";
      this.ctxReleasesGroupByCategory.Size = new System.Drawing.Size(152, 22);
      this.ctxReleasesGroupByCategory.Text = "Category";
      this.ctxReleasesGroupByCategory.CheckStateChanged += new System.EventHandler(this.OnGroupByCategoryChanged);
      // 
      // ctxReleasesGroupByGroup
      // 
      this.ctxReleasesGroupByGroup.CheckOnClick = true;
      this.ctxReleasesGroupByGroup.Name = "ctxReleasesGroupByGroup";
      this.ctxReleasesGroupByGroup.Size = new System.Drawing.Size(152, 22);
      this.ctxReleasesGroupByGroup.Text = "Group";
      this.ctxReleasesGroupByGroup.CheckStateChanged += new System.EventHandler(this.OnGroupByGroupChanged);
      // 
      // chCategory
      // 
      chCategory.Text = "Category";
      chCategory.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      chCategory.Width = 100;
      // 
      // gbFilter
      // 
      this.gbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbFilter.Controls.Add(this.cmbGroup);
      this.gbFilter.Controls.Add(lblGroup);
      this.gbFilter.Controls.Add(this.cmbProvider);
      this.gbFilter.Controls.Add(lblProvider);
      this.gbFilter.Controls.Add(lblFilterPublished);
      this.gbFilter.Controls.Add(this.dtpFilterPublished);
      this.gbFilter.Controls.Add(lblQueryText);
      this.gbFilter.Controls.Add(this.tbQueryText);
      this.gbFilter.Controls.Add(btnSearch);
      this.gbFilter.Location = new System.Drawing.Point(7, 7);
      this.gbFilter.Name = "gbFilter";
      this.gbFilter.Size = new System.Drawing.Size(720, 59);
      this.gbFilter.TabIndex = 0;
      this.gbFilter.TabStop = false;
      this.gbFilter.Text = "Filter";
      // 
      // cmbGroup
      // 
      this.cmbGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmbGroup.FormattingEnabled = true;
      this.cmbGroup.Location = new System.Drawing.Point(219, 32);
      this.cmbGroup.Name = "cmbGroup";
      this.cmbGroup.Size = new System.Drawing.Size(110, 21);
      this.cmbGroup.TabIndex = 8;
      // 
      // cmbProvider
      // 
      this.cmbProvider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cmbProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbProvider.Location = new System.Drawing.Point(335, 32);
      this.cmbProvider.Name = "cmbProvider";
      this.cmbProvider.Size = new System.Drawing.Size(80, 21);
      this.cmbProvider.TabIndex = 3;
      this.cmbProvider.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyEnter);
      // 
      // dtpFilterPublished
      // 
      this.dtpFilterPublished.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.dtpFilterPublished.Checked = false;
      this.dtpFilterPublished.CustomFormat = "yyyy MMMM dd      HH:mm:ss";
      this.dtpFilterPublished.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dtpFilterPublished.Location = new System.Drawing.Point(421, 32);
      this.dtpFilterPublished.MinDate = new System.DateTime(2009, 1, 1, 0, 0, 0, 0);
      this.dtpFilterPublished.Name = "dtpFilterPublished";
      this.dtpFilterPublished.ShowCheckBox = true;
      this.dtpFilterPublished.Size = new System.Drawing.Size(212, 20);
      this.dtpFilterPublished.TabIndex = 5;
      this.dtpFilterPublished.Value = new System.DateTime(2009, 4, 6, 19, 5, 11, 0);
      this.dtpFilterPublished.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyEnter);
      // 
      // tbQueryText
      // 
      this.tbQueryText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbQueryText.Location = new System.Drawing.Point(6, 32);
      this.tbQueryText.Name = "tbQueryText";
      this.tbQueryText.Size = new System.Drawing.Size(207, 20);
      this.tbQueryText.TabIndex = 1;
      this.tbQueryText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyEnter);
      // 
      // gbReleases
      // 
      this.gbReleases.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbReleases.Controls.Add(this.btnMore);
      this.gbReleases.Controls.Add(this.lvReleases);
      this.gbReleases.Location = new System.Drawing.Point(7, 72);
      this.gbReleases.Name = "gbReleases";
      this.gbReleases.Size = new System.Drawing.Size(720, 444);
      this.gbReleases.TabIndex = 1;
      this.gbReleases.TabStop = false;
      this.gbReleases.Text = "Releases";
      // 
      // btnMore
      // 
      this.btnMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnMore.Enabled = false;
      this.btnMore.Location = new System.Drawing.Point(639, 415);
      this.btnMore.Name = "btnMore";
      this.btnMore.Size = new System.Drawing.Size(75, 23);
      this.btnMore.TabIndex = 2;
      this.btnMore.Text = "More";
      this.btnMore.UseVisualStyleBackColor = true;
      this.btnMore.Click += new System.EventHandler(this.OnMore);
      // 
      // lvReleases
      // 
      this.lvReleases.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lvReleases.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lvReleases.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chTitle,
            chCategory,
            chPublished,
            chGroup});
      this.lvReleases.ContextMenuStrip = this.ctxReleases;
      this.lvReleases.FullRowSelect = true;
      this.lvReleases.HideSelection = false;
      this.lvReleases.Location = new System.Drawing.Point(6, 19);
      this.lvReleases.MultiSelect = false;
      this.lvReleases.Name = "lvReleases";
      this.lvReleases.Size = new System.Drawing.Size(708, 390);
      this.lvReleases.Sorting = System.Windows.Forms.SortOrder.Descending;
      this.lvReleases.TabIndex = 1;
      this.lvReleases.UseCompatibleStateImageBehavior = false;
      this.lvReleases.View = System.Windows.Forms.View.Details;
      // 
      // chTitle
      // 
      this.chTitle.Text = "Title";
      this.chTitle.Width = 360;
      // 
      // ctxReleases
      // 
      this.ctxReleases.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxReleasesCopy,
            this.ctxReleasesSearch,
            ctxReleasesSep01,
            ctxReleasesGroupBy});
      this.ctxReleases.Name = "ctxReleases";
      this.ctxReleases.Size = new System.Drawing.Size(153, 98);
      // 
      // ctxReleasesCopy
      // 
      this.ctxReleasesCopy.Name = "ctxReleasesCopy";
      this.ctxReleasesCopy.Size = new System.Drawing.Size(152, 22);
      this.ctxReleasesCopy.Text = "Copy";
      // 
      // ctxReleasesSearch
      // 
      this.ctxReleasesSearch.Name = "ctxReleasesSearch";
      this.ctxReleasesSearch.Size = new System.Drawing.Size(152, 22);
      this.ctxReleasesSearch.Text = "Search for it...";
      // 
      // btnBreak
      // 
      this.btnBreak.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnBreak.Location = new System.Drawing.Point(7, 522);
      this.btnBreak.Name = "btnBreak";
      this.btnBreak.Size = new System.Drawing.Size(75, 23);
      this.btnBreak.TabIndex = 6;
      this.btnBreak.Text = "Break";
      this.btnBreak.UseVisualStyleBackColor = true;
      this.btnBreak.Visible = false;
      this.btnBreak.Click += new System.EventHandler(this.OnBreak);
      // 
      // btnClose
      // 
      this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnClose.Location = new System.Drawing.Point(652, 522);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new System.Drawing.Size(75, 23);
      this.btnClose.TabIndex = 5;
      this.btnClose.Text = "Close";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += new System.EventHandler(this.OnClose);
      // 
      // lblProgress
      // 
      this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblProgress.Location = new System.Drawing.Point(88, 522);
      this.lblProgress.Name = "lblProgress";
      this.lblProgress.Size = new System.Drawing.Size(558, 23);
      this.lblProgress.TabIndex = 7;
      this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ReleaseDatabaseForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnClose;
      this.ClientSize = new System.Drawing.Size(734, 552);
      this.Controls.Add(this.lblProgress);
      this.Controls.Add(this.btnBreak);
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.gbReleases);
      this.Controls.Add(this.gbFilter);
      this.MinimumSize = new System.Drawing.Size(750, 590);
      this.Name = "ReleaseDatabaseForm";
      this.Padding = new System.Windows.Forms.Padding(4);
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Release Database";
      this.gbFilter.ResumeLayout(false);
      this.gbFilter.PerformLayout();
      this.gbReleases.ResumeLayout(false);
      this.ctxReleases.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.DateTimePicker dtpFilterPublished;
    private System.Windows.Forms.TextBox tbQueryText;
    private System.Windows.Forms.GroupBox gbReleases;
    private Draridex.Commons.Forms.FlickerlessListView lvReleases;
    private System.Windows.Forms.ColumnHeader chTitle;
    private System.Windows.Forms.ContextMenuStrip ctxReleases;
    private ToolStripMenuItem ctxReleasesSearch;
    private GroupBox gbFilter;
    private Button btnBreak;
    private Button btnClose;
    private Label lblProgress;
    private Button btnMore;
    private ComboBox cmbProvider;
    private ComboBox cmbGroup;
    private ToolStripMenuItem ctxReleasesCopy;
    private ToolStripMenuItem ctxReleasesGroupByCategory;
    private ToolStripMenuItem ctxReleasesGroupByGroup;
  }
}
