namespace Html.Downloader
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                // Mono's NotifyIcon(IContainer) does not join the container; left to its finalizer,
                // the tray icon holds the process at exit.
                this.niMain.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuViewShowLogs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewShowLogsAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewGroupByStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuActionPauseEngine = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuActionResumeEngine = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuActionOpenDestinationFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpHomepage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpDonate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpFeedback = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.ucProgress = new global::Html.Downloader.Forms.ProgressControl();
            this.lblDestinationValue = new System.Windows.Forms.Label();
            this.lblAvailableProvidersValue = new System.Windows.Forms.Label();
            this.lblCurrentProviderValue = new System.Windows.Forms.Label();
            this.ucLogs = new Draridex.Commons.Forms.Logging.LogsControl();
            this.ucSpeed = new global::Html.Downloader.Forms.SpeedRateControl();
            this.ucItems = new global::Html.Downloader.Forms.ItemsControl();
            this.splCaptchas = new System.Windows.Forms.Splitter();
            this.ucCaptchaHost = new System.Windows.Forms.Integration.ElementHost();
            this.ucCaptcha = new Draridex.Commons.Downloader.Captchas.User.CaptchaRecognitionControl();
            this.splBottom = new System.Windows.Forms.Splitter();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNotifyExit = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileAddLinks = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileQuickPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.stsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsUploaded = new System.Windows.Forms.ToolStripStatusLabel();
            this.stsDownloaded = new System.Windows.Forms.ToolStripStatusLabel();
            this.niMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsbAddLinks = new System.Windows.Forms.ToolStripButton();
            this.tsbQuickPaste = new System.Windows.Forms.ToolStripButton();
            this.tsbStartAll = new System.Windows.Forms.ToolStripButton();
            this.tsbStopAll = new System.Windows.Forms.ToolStripButton();
            this.tsbLogs = new System.Windows.Forms.ToolStripButton();
            this.tsbCaptchas = new System.Windows.Forms.ToolStripButton();
            this.tsbDestinationFolder = new System.Windows.Forms.ToolStripButton();
            this.tsbOptions = new System.Windows.Forms.ToolStripButton();
            System.Windows.Forms.ToolStripSeparator mnuFileSep1 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem mnuView = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator mnuViewShowLogsSep01 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator mnuViewSep01 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem mnuAction = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator mnuActionSep01 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripMenuItem mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator mnuHelpSep01 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.Timer tmrMain = new System.Windows.Forms.Timer(this.components);
            System.Windows.Forms.Label lblCurrentProvider = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lblAvailableProviders = new System.Windows.Forms.Label();
            System.Windows.Forms.Label lblDestination = new System.Windows.Forms.Label();
            System.Windows.Forms.ToolStripStatusLabel stsMain = new System.Windows.Forms.ToolStripStatusLabel();
            System.Windows.Forms.ToolStripMenuItem ctxNotifyShow = new System.Windows.Forms.ToolStripMenuItem();
            System.Windows.Forms.ToolStripSeparator ctxNotifySep = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator mnuToolsSep01 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator tsbSep01 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator tsbSep02 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.ToolStripSeparator tsbSep03 = new System.Windows.Forms.ToolStripSeparator();
            System.Windows.Forms.TabControl tcBottom = new System.Windows.Forms.TabControl();
            System.Windows.Forms.TabPage tpItemDetails = new System.Windows.Forms.TabPage();
            System.Windows.Forms.Panel pnlProgress = new System.Windows.Forms.Panel();
            System.Windows.Forms.Label lblProgress = new System.Windows.Forms.Label();
            System.Windows.Forms.TabPage tpLogs = new System.Windows.Forms.TabPage();
            System.Windows.Forms.TabPage tpSpeed = new System.Windows.Forms.TabPage();
            System.Windows.Forms.Panel pnlMain = new System.Windows.Forms.Panel();
            tcBottom.SuspendLayout();
            tpItemDetails.SuspendLayout();
            pnlProgress.SuspendLayout();
            tpLogs.SuspendLayout();
            tpSpeed.SuspendLayout();
            pnlMain.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.ctxNotify.SuspendLayout();
            this.mnuMain.SuspendLayout();
            this.ssMain.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuFileSep1
            // 
            mnuFileSep1.Name = "mnuFileSep1";
            mnuFileSep1.Size = new System.Drawing.Size(174, 6);
            // 
            // mnuView
            // 
            mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewShowLogs,
            mnuViewSep01,
            this.mnuViewGroupByStatus});
            mnuView.Name = "mnuView";
            mnuView.Size = new System.Drawing.Size(44, 20);
            mnuView.Text = "View";
            // 
            // mnuViewShowLogs
            // 
            this.mnuViewShowLogs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuViewShowLogsAll,
            mnuViewShowLogsSep01});
            this.mnuViewShowLogs.Name = "mnuViewShowLogs";
            this.mnuViewShowLogs.Size = new System.Drawing.Size(199, 22);
            this.mnuViewShowLogs.Text = "Show logs and statistics";
            // 
            // mnuViewShowLogsAll
            // 
            this.mnuViewShowLogsAll.CheckOnClick = true;
            this.mnuViewShowLogsAll.Name = "mnuViewShowLogsAll";
            this.mnuViewShowLogsAll.Size = new System.Drawing.Size(88, 22);
            this.mnuViewShowLogsAll.Text = "All";
            // 
            // mnuViewShowLogsSep01
            // 
            mnuViewShowLogsSep01.Name = "mnuViewShowLogsSep01";
            mnuViewShowLogsSep01.Size = new System.Drawing.Size(85, 6);
            // 
            // mnuViewSep01
            // 
            mnuViewSep01.Name = "mnuViewSep01";
            mnuViewSep01.Size = new System.Drawing.Size(196, 6);
            // 
            // mnuViewGroupByStatus
            // 
            this.mnuViewGroupByStatus.CheckOnClick = true;
            this.mnuViewGroupByStatus.Name = "mnuViewGroupByStatus";
            this.mnuViewGroupByStatus.Size = new System.Drawing.Size(199, 22);
            this.mnuViewGroupByStatus.Text = "Group by status";
            // 
            // mnuAction
            // 
            mnuAction.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuActionPauseEngine,
            this.mnuActionResumeEngine,
            mnuActionSep01,
            this.mnuActionOpenDestinationFolder});
            mnuAction.Name = "mnuAction";
            mnuAction.Size = new System.Drawing.Size(54, 20);
            mnuAction.Text = "Action";
            // 
            // mnuActionPauseEngine
            // 
            this.mnuActionPauseEngine.Name = "mnuActionPauseEngine";
            this.mnuActionPauseEngine.Size = new System.Drawing.Size(199, 22);
            this.mnuActionPauseEngine.Text = "Pause engine";
            // 
            // mnuActionResumeEngine
            // 
            this.mnuActionResumeEngine.Name = "mnuActionResumeEngine";
            this.mnuActionResumeEngine.Size = new System.Drawing.Size(199, 22);
            this.mnuActionResumeEngine.Text = "Resume engine";
            // 
            // mnuActionSep01
            // 
            mnuActionSep01.Name = "mnuActionSep01";
            mnuActionSep01.Size = new System.Drawing.Size(196, 6);
            // 
            // mnuActionOpenDestinationFolder
            // 
            this.mnuActionOpenDestinationFolder.Image = global::Html.Downloader.Properties.Resources.download_folder_32;
            this.mnuActionOpenDestinationFolder.Name = "mnuActionOpenDestinationFolder";
            this.mnuActionOpenDestinationFolder.Size = new System.Drawing.Size(199, 22);
            this.mnuActionOpenDestinationFolder.Text = "Open destination folder";
            // 
            // mnuHelp
            // 
            mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpHomepage,
            this.mnuHelpDonate,
            this.mnuHelpFeedback,
            mnuHelpSep01,
            this.mnuHelpAbout});
            mnuHelp.Name = "mnuHelp";
            mnuHelp.Size = new System.Drawing.Size(44, 20);
            mnuHelp.Text = "Help";
            // 
            // mnuHelpHomepage
            // 
            this.mnuHelpHomepage.Name = "mnuHelpHomepage";
            this.mnuHelpHomepage.Size = new System.Drawing.Size(194, 22);
            this.mnuHelpHomepage.Text = "Homepage";
            // 
            // mnuHelpDonate
            // 
            this.mnuHelpDonate.Name = "mnuHelpDonate";
            this.mnuHelpDonate.Size = new System.Drawing.Size(194, 22);
            this.mnuHelpDonate.Text = "Donate";
            // 
            // mnuHelpFeedback
            // 
            this.mnuHelpFeedback.Name = "mnuHelpFeedback";
            this.mnuHelpFeedback.Size = new System.Drawing.Size(194, 22);
            this.mnuHelpFeedback.Text = "Feedback...";
            this.mnuHelpFeedback.Visible = false;
            // 
            // mnuHelpSep01
            // 
            mnuHelpSep01.Name = "mnuHelpSep01";
            mnuHelpSep01.Size = new System.Drawing.Size(191, 6);
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Name = "mnuHelpAbout";
            this.mnuHelpAbout.Size = new System.Drawing.Size(194, 22);
            this.mnuHelpAbout.Text = "About MDownloader...";
            // 
            // tmrMain
            // 
            tmrMain.Enabled = true;
            tmrMain.Interval = 1000;
            tmrMain.Tick += new System.EventHandler(this.OnTick);
            // 
            // lblCurrentProvider
            // 
            lblCurrentProvider.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            lblCurrentProvider.Location = new System.Drawing.Point(25, 49);
            lblCurrentProvider.Name = "lblCurrentProvider";
            lblCurrentProvider.Size = new System.Drawing.Size(113, 23);
            lblCurrentProvider.TabIndex = 0;
            lblCurrentProvider.Text = "Current providers:";
            lblCurrentProvider.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAvailableProviders
            // 
            lblAvailableProviders.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            lblAvailableProviders.Location = new System.Drawing.Point(9, 26);
            lblAvailableProviders.Name = "lblAvailableProviders";
            lblAvailableProviders.Size = new System.Drawing.Size(129, 23);
            lblAvailableProviders.TabIndex = 1;
            lblAvailableProviders.Text = "Available providers:";
            lblAvailableProviders.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDestination
            // 
            lblDestination.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            lblDestination.Location = new System.Drawing.Point(28, 3);
            lblDestination.Name = "lblDestination";
            lblDestination.Size = new System.Drawing.Size(110, 23);
            lblDestination.TabIndex = 4;
            lblDestination.Text = "Destination:";
            lblDestination.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // stsMain
            // 
            stsMain.Name = "stsMain";
            stsMain.Size = new System.Drawing.Size(489, 17);
            stsMain.Spring = true;
            stsMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctxNotifyShow
            // 
            ctxNotifyShow.Name = "ctxNotifyShow";
            ctxNotifyShow.Size = new System.Drawing.Size(103, 22);
            ctxNotifyShow.Text = "Show";
            ctxNotifyShow.Click += new System.EventHandler(this.OnApplicationShowRequestByMenu);
            // 
            // ctxNotifySep
            // 
            ctxNotifySep.Name = "ctxNotifySep";
            ctxNotifySep.Size = new System.Drawing.Size(100, 6);
            // 
            // mnuToolsSep01
            // 
            mnuToolsSep01.Name = "mnuToolsSep01";
            mnuToolsSep01.Size = new System.Drawing.Size(122, 6);
            // 
            // tsbSep01
            // 
            tsbSep01.Name = "tsbSep01";
            tsbSep01.Size = new System.Drawing.Size(6, 39);
            // 
            // tsbSep02
            // 
            tsbSep02.Name = "tsbSep02";
            tsbSep02.Size = new System.Drawing.Size(6, 39);
            // 
            // tsbSep03
            // 
            tsbSep03.Name = "tsbSep03";
            tsbSep03.Size = new System.Drawing.Size(6, 39);
            // 
            // tcBottom
            // 
            tcBottom.Controls.Add(tpItemDetails);
            tcBottom.Controls.Add(tpLogs);
            tcBottom.Controls.Add(tpSpeed);
            tcBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            tcBottom.Location = new System.Drawing.Point(8, 2);
            tcBottom.Name = "tcBottom";
            tcBottom.SelectedIndex = 0;
            tcBottom.Size = new System.Drawing.Size(888, 126);
            tcBottom.TabIndex = 6;
            // 
            // tpItemDetails
            // 
            tpItemDetails.Controls.Add(pnlProgress);
            tpItemDetails.Controls.Add(lblProgress);
            tpItemDetails.Controls.Add(this.lblDestinationValue);
            tpItemDetails.Controls.Add(lblCurrentProvider);
            tpItemDetails.Controls.Add(lblDestination);
            tpItemDetails.Controls.Add(lblAvailableProviders);
            tpItemDetails.Controls.Add(this.lblAvailableProvidersValue);
            tpItemDetails.Controls.Add(this.lblCurrentProviderValue);
            tpItemDetails.Location = new System.Drawing.Point(4, 22);
            tpItemDetails.Name = "tpItemDetails";
            tpItemDetails.Padding = new System.Windows.Forms.Padding(3);
            tpItemDetails.Size = new System.Drawing.Size(880, 100);
            tpItemDetails.TabIndex = 0;
            tpItemDetails.Text = "Item details";
            tpItemDetails.UseVisualStyleBackColor = true;
            // 
            // pnlProgress
            // 
            pnlProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            pnlProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnlProgress.Controls.Add(this.ucProgress);
            pnlProgress.Location = new System.Drawing.Point(147, 72);
            pnlProgress.Name = "pnlProgress";
            pnlProgress.Size = new System.Drawing.Size(727, 23);
            pnlProgress.TabIndex = 7;
            // 
            // ucProgress
            // 
            this.ucProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucProgress.Location = new System.Drawing.Point(0, 0);
            this.ucProgress.Name = "ucProgress";
            this.ucProgress.Size = new System.Drawing.Size(725, 21);
            this.ucProgress.TabIndex = 7;
            // 
            // lblProgress
            // 
            lblProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            lblProgress.Location = new System.Drawing.Point(25, 72);
            lblProgress.Name = "lblProgress";
            lblProgress.Size = new System.Drawing.Size(113, 23);
            lblProgress.TabIndex = 6;
            lblProgress.Text = "Progress:";
            lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDestinationValue
            // 
            this.lblDestinationValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDestinationValue.AutoEllipsis = true;
            this.lblDestinationValue.Location = new System.Drawing.Point(144, 8);
            this.lblDestinationValue.Name = "lblDestinationValue";
            this.lblDestinationValue.Size = new System.Drawing.Size(730, 13);
            this.lblDestinationValue.TabIndex = 5;
            this.lblDestinationValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAvailableProvidersValue
            // 
            this.lblAvailableProvidersValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAvailableProvidersValue.AutoEllipsis = true;
            this.lblAvailableProvidersValue.Location = new System.Drawing.Point(144, 31);
            this.lblAvailableProvidersValue.Name = "lblAvailableProvidersValue";
            this.lblAvailableProvidersValue.Size = new System.Drawing.Size(730, 13);
            this.lblAvailableProvidersValue.TabIndex = 3;
            this.lblAvailableProvidersValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCurrentProviderValue
            // 
            this.lblCurrentProviderValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCurrentProviderValue.AutoEllipsis = true;
            this.lblCurrentProviderValue.Location = new System.Drawing.Point(144, 54);
            this.lblCurrentProviderValue.Name = "lblCurrentProviderValue";
            this.lblCurrentProviderValue.Size = new System.Drawing.Size(730, 13);
            this.lblCurrentProviderValue.TabIndex = 2;
            this.lblCurrentProviderValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tpLogs
            // 
            tpLogs.Controls.Add(this.ucLogs);
            tpLogs.Location = new System.Drawing.Point(4, 22);
            tpLogs.Name = "tpLogs";
            tpLogs.Padding = new System.Windows.Forms.Padding(3);
            tpLogs.Size = new System.Drawing.Size(880, 100);
            tpLogs.TabIndex = 1;
            tpLogs.Text = "Logs";
            tpLogs.UseVisualStyleBackColor = true;
            // 
            // ucLogs
            // 
            this.ucLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucLogs.Location = new System.Drawing.Point(3, 3);
            this.ucLogs.Name = "ucLogs";
            this.ucLogs.Size = new System.Drawing.Size(874, 94);
            this.ucLogs.TabIndex = 0;
            // 
            // tpSpeed
            // 
            tpSpeed.Controls.Add(this.ucSpeed);
            tpSpeed.Location = new System.Drawing.Point(4, 22);
            tpSpeed.Name = "tpSpeed";
            tpSpeed.Padding = new System.Windows.Forms.Padding(3);
            tpSpeed.Size = new System.Drawing.Size(880, 100);
            tpSpeed.TabIndex = 2;
            tpSpeed.Text = "Speed";
            tpSpeed.UseVisualStyleBackColor = true;
            // 
            // ucSpeed
            // 
            this.ucSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucSpeed.Location = new System.Drawing.Point(3, 3);
            this.ucSpeed.Name = "ucSpeed";
            this.ucSpeed.Size = new System.Drawing.Size(874, 94);
            this.ucSpeed.TabIndex = 0;
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(this.ucItems);
            pnlMain.Controls.Add(this.splCaptchas);
            pnlMain.Controls.Add(this.ucCaptchaHost);
            pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlMain.Location = new System.Drawing.Point(0, 63);
            pnlMain.Name = "pnlMain";
            pnlMain.Padding = new System.Windows.Forms.Padding(8, 8, 10, 3);
            pnlMain.Size = new System.Drawing.Size(904, 276);
            pnlMain.TabIndex = 8;
            // 
            // ucItems
            // 
            this.ucItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucItems.Location = new System.Drawing.Point(8, 8);
            this.ucItems.Name = "ucItems";
            this.ucItems.Size = new System.Drawing.Size(662, 265);
            this.ucItems.TabIndex = 8;
            // 
            // splCaptchas
            // 
            this.splCaptchas.Dock = System.Windows.Forms.DockStyle.Right;
            this.splCaptchas.Location = new System.Drawing.Point(670, 8);
            this.splCaptchas.Name = "splCaptchas";
            this.splCaptchas.Size = new System.Drawing.Size(6, 265);
            this.splCaptchas.TabIndex = 7;
            this.splCaptchas.TabStop = false;
            // 
            // ucCaptchaHost
            // 
            this.ucCaptchaHost.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ucCaptchaHost.Dock = System.Windows.Forms.DockStyle.Right;
            this.ucCaptchaHost.Location = new System.Drawing.Point(676, 8);
            this.ucCaptchaHost.Name = "ucCaptchaHost";
            this.ucCaptchaHost.Size = new System.Drawing.Size(218, 265);
            this.ucCaptchaHost.TabIndex = 6;
            this.ucCaptchaHost.VisibleChanged += new System.EventHandler(this.OnCaptchaVisibleChanged);
            this.ucCaptchaHost.Child = this.ucCaptcha;
            // 
            // splBottom
            // 
            this.splBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splBottom.Location = new System.Drawing.Point(0, 339);
            this.splBottom.MinExtra = 130;
            this.splBottom.MinSize = 130;
            this.splBottom.Name = "splBottom";
            this.splBottom.Size = new System.Drawing.Size(904, 6);
            this.splBottom.TabIndex = 9;
            this.splBottom.TabStop = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(tcBottom);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 345);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Padding = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.pnlBottom.Size = new System.Drawing.Size(904, 130);
            this.pnlBottom.TabIndex = 7;
            this.pnlBottom.VisibleChanged += new System.EventHandler(this.OnLogsPanelVisibleChanged);
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolsOptions,
            mnuToolsSep01});
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Size = new System.Drawing.Size(48, 20);
            this.mnuTools.Text = "Tools";
            // 
            // mnuToolsOptions
            // 
            this.mnuToolsOptions.Image = global::Html.Downloader.Properties.Resources.settings_32;
            this.mnuToolsOptions.Name = "mnuToolsOptions";
            this.mnuToolsOptions.Size = new System.Drawing.Size(125, 22);
            this.mnuToolsOptions.Text = "Options...";
            // 
            // ctxNotifyExit
            // 
            this.ctxNotifyExit.Name = "ctxNotifyExit";
            this.ctxNotifyExit.Size = new System.Drawing.Size(103, 22);
            this.ctxNotifyExit.Text = "Exit";
            // 
            // ctxNotify
            // 
            this.ctxNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            ctxNotifyShow,
            ctxNotifySep,
            this.ctxNotifyExit});
            this.ctxNotify.Name = "ctxNotify";
            this.ctxNotify.Size = new System.Drawing.Size(104, 54);
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Size = new System.Drawing.Size(177, 22);
            this.mnuFileExit.Text = "Exit";
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            mnuView,
            mnuAction,
            this.mnuTools,
            mnuHelp});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mnuMain.Size = new System.Drawing.Size(904, 24);
            this.mnuMain.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileAddLinks,
            this.mnuFileQuickPaste,
            mnuFileSep1,
            this.mnuFileExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // mnuFileAddLinks
            // 
            this.mnuFileAddLinks.Image = global::Html.Downloader.Properties.Resources.add_links_32;
            this.mnuFileAddLinks.Name = "mnuFileAddLinks";
            this.mnuFileAddLinks.Size = new System.Drawing.Size(177, 22);
            this.mnuFileAddLinks.Text = "Add links...";
            // 
            // mnuFileQuickPaste
            // 
            this.mnuFileQuickPaste.Image = global::Html.Downloader.Properties.Resources.quick_paste_32;
            this.mnuFileQuickPaste.Name = "mnuFileQuickPaste";
            this.mnuFileQuickPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.mnuFileQuickPaste.Size = new System.Drawing.Size(177, 22);
            this.mnuFileQuickPaste.Text = "Quick paste";
            // 
            // ssMain
            // 
            this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stsStatus,
            stsMain,
            this.stsUploaded,
            this.stsDownloaded});
            this.ssMain.Location = new System.Drawing.Point(0, 475);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new System.Drawing.Size(904, 22);
            this.ssMain.TabIndex = 2;
            // 
            // stsStatus
            // 
            this.stsStatus.AutoSize = false;
            this.stsStatus.Name = "stsStatus";
            this.stsStatus.Size = new System.Drawing.Size(100, 17);
            this.stsStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // stsUploaded
            // 
            this.stsUploaded.AutoSize = false;
            this.stsUploaded.Image = global::Html.Downloader.Properties.Resources.upload_16;
            this.stsUploaded.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stsUploaded.Name = "stsUploaded";
            this.stsUploaded.Size = new System.Drawing.Size(150, 17);
            this.stsUploaded.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // stsDownloaded
            // 
            this.stsDownloaded.AutoSize = false;
            this.stsDownloaded.Image = global::Html.Downloader.Properties.Resources.download_16;
            this.stsDownloaded.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.stsDownloaded.Name = "stsDownloaded";
            this.stsDownloaded.Size = new System.Drawing.Size(150, 17);
            this.stsDownloaded.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // niMain
            // 
            this.niMain.ContextMenuStrip = this.ctxNotify;
            this.niMain.Visible = true;
            // 
            // tsMain
            // 
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAddLinks,
            this.tsbQuickPaste,
            tsbSep01,
            this.tsbStartAll,
            this.tsbStopAll,
            tsbSep02,
            this.tsbLogs,
            this.tsbCaptchas,
            this.tsbDestinationFolder,
            this.tsbOptions,
            tsbSep03});
            this.tsMain.Location = new System.Drawing.Point(0, 24);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(904, 39);
            this.tsMain.TabIndex = 5;
            // 
            // tsbAddLinks
            // 
            this.tsbAddLinks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddLinks.Image = global::Html.Downloader.Properties.Resources.add_links_32;
            this.tsbAddLinks.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddLinks.Name = "tsbAddLinks";
            this.tsbAddLinks.Size = new System.Drawing.Size(36, 36);
            this.tsbAddLinks.Text = "Add links...";
            // 
            // tsbQuickPaste
            // 
            this.tsbQuickPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbQuickPaste.Image = global::Html.Downloader.Properties.Resources.quick_paste_32;
            this.tsbQuickPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbQuickPaste.Name = "tsbQuickPaste";
            this.tsbQuickPaste.Size = new System.Drawing.Size(36, 36);
            this.tsbQuickPaste.Text = "Quick paste";
            // 
            // tsbStartAll
            // 
            this.tsbStartAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbStartAll.Image = global::Html.Downloader.Properties.Resources.start_32;
            this.tsbStartAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbStartAll.Name = "tsbStartAll";
            this.tsbStartAll.Size = new System.Drawing.Size(36, 36);
            this.tsbStartAll.Text = "Start all";
            // 
            // tsbStopAll
            // 
            this.tsbStopAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbStopAll.Image = global::Html.Downloader.Properties.Resources.stop_32;
            this.tsbStopAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbStopAll.Name = "tsbStopAll";
            this.tsbStopAll.Size = new System.Drawing.Size(36, 36);
            this.tsbStopAll.Text = "Stop all";
            // 
            // tsbLogs
            // 
            this.tsbLogs.Checked = true;
            this.tsbLogs.CheckOnClick = true;
            this.tsbLogs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbLogs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLogs.Image = global::Html.Downloader.Properties.Resources.logs_32;
            this.tsbLogs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbLogs.Name = "tsbLogs";
            this.tsbLogs.Size = new System.Drawing.Size(36, 36);
            this.tsbLogs.Text = "Show/Hide logs and statistics";
            // 
            // tsbCaptchas
            // 
            this.tsbCaptchas.Checked = true;
            this.tsbCaptchas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbCaptchas.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCaptchas.Image = global::Html.Downloader.Properties.Resources.captcha_46;
            this.tsbCaptchas.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCaptchas.Name = "tsbCaptchas";
            this.tsbCaptchas.Size = new System.Drawing.Size(36, 36);
            this.tsbCaptchas.Text = "Show/Hide captchas area";
            // 
            // tsbDestinationFolder
            // 
            this.tsbDestinationFolder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDestinationFolder.Image = global::Html.Downloader.Properties.Resources.download_folder_32;
            this.tsbDestinationFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDestinationFolder.Name = "tsbDestinationFolder";
            this.tsbDestinationFolder.Size = new System.Drawing.Size(36, 36);
            this.tsbDestinationFolder.Text = "Open destination folder...";
            // 
            // tsbOptions
            // 
            this.tsbOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbOptions.Image = global::Html.Downloader.Properties.Resources.settings_32;
            this.tsbOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOptions.Name = "tsbOptions";
            this.tsbOptions.Size = new System.Drawing.Size(36, 36);
            this.tsbOptions.Text = "Options...";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(904, 497);
            this.Controls.Add(pnlMain);
            this.Controls.Add(this.splBottom);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.ssMain);
            this.Controls.Add(this.mnuMain);
            this.DoubleBuffered = true;
            this.MainMenuStrip = this.mnuMain;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MDownloader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            tcBottom.ResumeLayout(false);
            tpItemDetails.ResumeLayout(false);
            pnlProgress.ResumeLayout(false);
            tpLogs.ResumeLayout(false);
            tpSpeed.ResumeLayout(false);
            pnlMain.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.ctxNotify.ResumeLayout(false);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuFileAddLinks;
        private System.Windows.Forms.ToolStripStatusLabel stsUploaded;
        private System.Windows.Forms.ToolStripStatusLabel stsDownloaded;
        private System.Windows.Forms.Label lblAvailableProvidersValue;
        private System.Windows.Forms.Label lblCurrentProviderValue;
        private System.Windows.Forms.ToolStripMenuItem mnuViewShowLogs;
        private System.Windows.Forms.Label lblDestinationValue;
        private System.Windows.Forms.NotifyIcon niMain;
        private System.Windows.Forms.ToolStripMenuItem mnuViewGroupByStatus;
        private System.Windows.Forms.ToolStripMenuItem mnuActionPauseEngine;
        private System.Windows.Forms.ToolStripMenuItem mnuActionResumeEngine;
        private System.Windows.Forms.ToolStripStatusLabel stsStatus;
        private System.Windows.Forms.ToolStripMenuItem mnuActionOpenDestinationFolder;
        private System.Windows.Forms.StatusStrip ssMain;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ContextMenuStrip ctxNotify;
        private System.Windows.Forms.ToolStripMenuItem ctxNotifyExit;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsOptions;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpHomepage;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpFeedback;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpDonate;
        private System.Windows.Forms.ToolStripMenuItem mnuTools;
        private System.Windows.Forms.ToolStripMenuItem mnuFileQuickPaste;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton tsbAddLinks;
        private System.Windows.Forms.ToolStripButton tsbQuickPaste;
        private System.Windows.Forms.ToolStripButton tsbLogs;
        private System.Windows.Forms.ToolStripButton tsbDestinationFolder;
        private System.Windows.Forms.ToolStripButton tsbOptions;
        private System.Windows.Forms.ToolStripButton tsbStartAll;
        private System.Windows.Forms.ToolStripButton tsbStopAll;
        private System.Windows.Forms.ToolStripMenuItem mnuViewShowLogsAll;
        private Draridex.Commons.Downloader.Captchas.User.CaptchaRecognitionControl ucCaptcha;
        private Draridex.Commons.Forms.Logging.LogsControl ucLogs;
        private global::Html.Downloader.Forms.SpeedRateControl ucSpeed;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.ToolStripButton tsbCaptchas;
        private System.Windows.Forms.Integration.ElementHost ucCaptchaHost;
        private System.Windows.Forms.Splitter splCaptchas;
        private System.Windows.Forms.Splitter splBottom;
        private global::Html.Downloader.Forms.ProgressControl ucProgress;
        private global::Html.Downloader.Forms.ItemsControl ucItems;
    }
}
