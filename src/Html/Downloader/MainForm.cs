/*
 * Main window that connects the download/upload engine to the item list, status bar, menus,
 * toolbar and tray icon. The constructor runs in a fixed order: it builds the controls, resolves
 * the engine (after registering the captcha control), wires both list views and every command
 * binding, registers modules, then applies configuration and starts the engine. Engine add and
 * remove events update the list on the window thread. Change events only record the entry in the
 * shared `changes` set. The one-second timer drains that set into list updates and also refreshes
 * status text, running speeds, the speed chart and the toolbar, and it starts periodic update
 * checks.
 */
namespace Html.Downloader
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    using Draridex.Commons;
    using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
    using Draridex.Commons.Aspects.WinForms.Synchronization;
    using Draridex.Commons.AutoUpdate;
    using Draridex.Commons.Configuration;
    using Draridex.Commons.Downloader;
    using Draridex.Commons.Downloader.Captchas.User;
    using Draridex.Commons.Downloader.History;
    using Draridex.Commons.Extensions;
    using Draridex.Commons.Forms.Logging;
    using Draridex.Commons.IoC;
    using Draridex.Commons.Logging;

    using global::Html.Downloader.Engine;
    using global::Html.Downloader.Engine.Configuring;
    using global::Html.Downloader.Forms;
    using global::Html.Downloader.Forms.Commands.Main.Items;
    using global::Html.Downloader.Forms.Commands.Main.Menu;

    using MDownloader.Engine.Common;
    using MDownloader.Extensibility;
    using MDownloader.Hostings;

    public partial class MainForm : Form, IExceptionHandler
    {
        /// <summary>
        /// Minimum gap between update checks; CheckNewVersion compares lastUpdateCheck plus this
        /// span against the current time.
        /// </summary>
        private static readonly TimeSpan UpdateCheckDelay = TimeSpan.FromHours(2);

        private IEngineService engine;
        private IServiceContainer container;
        private ILogger logger;

        /// <summary>
        /// Entries reported changed since the last tick. OnItemChanged fills it on whatever thread
        /// raises the event, and ProcessUpdates drains it on the timer; both lock the set itself.
        /// Because it is a set, several changes to one entry within a tick produce a single list
        /// update.
        /// </summary>
        private HashSet<Entry> changes = new HashSet<Entry>();

        /// <summary>
        /// MinValue makes the very first tick start an update check.
        /// </summary>
        private DateTime lastUpdateCheck = DateTime.MinValue;

        /// <summary>
        /// Both view fields are assigned the same ItemsControl instance, used through two
        /// interfaces.
        /// </summary>
        private IDownloadListView downloadListView;
        private IUploadListView uploadListView;

        public MainForm(IServiceContainer container)
        {
            this.container = container;

            // Must come first: InitializeEngine registers ucCaptcha, which is created here, and
            // every later step uses the controls.
            this.InitializeComponent();
            // The engine is resolved before the views are wired, because their commands are
            // constructed with this.engine.
            this.InitializeEngine();
            this.InitializeDownloadView();
            this.InitializeUploadView();
            this.niMain.Bind(this);
            this.ucLogs.Initialize(
                this.container.GetService<ILoggingManager>(),
                new LogSource[] { },
                new LogTag[] { });

            this.ucSpeed.Initialize(
                this.container.GetService<IHistoryBrowser>(),
                new Guid[] { });

            // Only add and remove update the list at once; the six status events all go to
            // OnItemChanged, which just queues the entry for the next tick.
            this.engine.Events.ItemAdded += this.OnItemAdded;
            this.engine.Events.ItemRemoved += this.OnItemRemoved;
            this.engine.Events.ItemQueued += this.OnItemChanged;
            this.engine.Events.ItemStarted += this.OnItemChanged;
            this.engine.Events.ItemStopped += this.OnItemChanged;
            this.engine.Events.ItemChanged += this.OnItemChanged;
            this.engine.Events.ItemFinished += this.OnItemChanged;
            this.engine.Events.ItemFailed += this.OnItemChanged;

            // Toolbar and menu entries get separate command instances of the same types. The
            // ShowHide commands toggle pnlBottom and ucCaptchaHost, whose VisibleChanged handlers
            // keep the splitters in step.
            this.tsMain.Bind(null, this.tsbAddLinks, new AddLinksCommand(this, this.engine));
            this.tsMain.Bind(null, this.tsbQuickPaste, new QuickPasteCommand(this, this.engine));
            this.tsMain.Bind(
                null, this.tsbStartAll, new global::Html.Downloader.Forms.Commands.Main.Items.StartAllCommand(this, this.engine));
            this.tsMain.Bind(
                null, this.tsbStopAll, new global::Html.Downloader.Forms.Commands.Main.Items.StopAllCommand(this, this.engine));
            this.tsMain.Bind(null, this.tsbLogs, new ShowHideCommand(this, this.pnlBottom, this.tsbLogs));
            this.tsMain.Bind(null, this.tsbCaptchas, new ShowHideCommand(this, this.ucCaptchaHost, this.tsbCaptchas));
            this.tsMain.Bind(null, this.tsbDestinationFolder, new OpenDestinationFolderCommand(this, this.container));
            this.tsMain.Bind(null, this.tsbOptions, new ShowOptionsCommand(this, this.engine, this.container));
            this.mnuMain.Bind(null, this.mnuFileAddLinks, new AddLinksCommand(this, this.engine));
            this.mnuMain.Bind(null, this.mnuFileQuickPaste, new QuickPasteCommand(this, this.engine));
            this.mnuMain.Bind(null, this.mnuFileExit, new ExitCommand(this));
            this.mnuMain.Bind(null, this.mnuViewGroupByStatus, new GroupByStatusCommand(this, this.mnuViewGroupByStatus, this.engine, this.downloadListView));
            this.mnuMain.Bind(null, this.mnuViewShowLogs, new ShowLogsCommandBuilder(this, this.container));
            this.mnuMain.Bind(null, this.mnuViewShowLogsAll, new ShowAllLogsCommand(this, this.container, this.mnuViewShowLogsAll, null));
            this.mnuMain.Bind(null, this.mnuActionPauseEngine, new PauseEngineCommand(this, this.engine));
            this.mnuMain.Bind(null, this.mnuActionResumeEngine, new ResumeEngineCommand(this, this.engine));
            this.mnuMain.Bind(
                null, this.mnuActionOpenDestinationFolder, new OpenDestinationFolderCommand(this, this.container));
            this.mnuMain.Bind(null, this.mnuToolsOptions, new ShowOptionsCommand(this, this.engine, this.container));
            this.mnuMain.Bind(null, this.mnuHelpHomepage, new GoToHomepageCommand(this, this.container));
            this.mnuMain.Bind(null, this.mnuHelpDonate, new DonateCommand(this));
            this.mnuMain.Bind(null, this.mnuHelpFeedback, new SendFeedbackCommand(this, this.container));
            this.mnuMain.Bind(null, this.mnuHelpAbout, new ShowAboutCommand(this, this.container));
            this.ctxNotify.Bind(null, this.ctxNotifyExit, new ExitCommand(this));

            // Every module from the module service is registered with the engine before it starts;
            // custom modules additionally get a Tools menu item and a toolbar button below.
            foreach (var module in this.container.GetService<IModuleService>().GetAllModules())
            {
                this.engine.RegisterModule(module.GetInstance());
            }

            // Custom modules are sorted by name, so their menu items and buttons appear
            // alphabetically after the existing entries.
            foreach (var module in this.container.GetService<IModuleService>().GetCustomModules().OrderBy(x => x.Name))
            {
                var toolStripMenuItem = new ToolStripMenuItem(module.Name, module.GetIcon(new Size(32, 32)))
                {
                    Tag = module,
                    CheckOnClick = true,
                    Checked = false
                };

                var toolStripButton = new ToolStripButton(module.Name, module.GetIcon(new Size(32, 32)))
                {
                    Tag = module,
                    CheckOnClick = true,
                    Checked = false,
                    DisplayStyle = ToolStripItemDisplayStyle.Image
                };

                // One command instance is bound to both the menu item and the button and is given
                // both, so the two checkable items can be kept in step.
                var command = new ShowModuleCommand(this, module, toolStripMenuItem, toolStripButton);

                this.mnuTools.DropDownItems.Add(toolStripMenuItem);
                this.mnuMain.Bind(null, toolStripMenuItem, command);

                this.tsMain.Items.Add(toolStripButton);
                this.tsMain.Bind(null, toolStripButton, command);
            }

            // The handler is attached before the configuration is applied and before the engine
            // starts.
            this.engine.Events.ConfigurationChanged += this.OnConfigurationChanged;
            this.engine.UpdateConfiguration();
            this.engine.Start();
        }

        private void InitializeEngine()
        {
            // The captcha control goes into the container before the engine service is resolved,
            // so anything resolved along with the engine can already find it.
            this.container.RegisterComponent(Constants.UserCaptchaRecognitionControl, this.ucCaptcha);
            // This logger is later used by CheckNewVersionCallback to record failed update checks.
            this.logger = this.container.GetService<ILoggingManager>();
            this.engine = this.container.GetService<IEngineService>();
        }

        private void InitializeDownloadView()
        {
            // Keys such as START, STOP, REMOVE and SHOW_DETAILS are registered here for downloads
            // and again in InitializeUploadView for uploads; the interface the call goes through
            // decides which command a key maps to.
            this.downloadListView = this.ucItems;
            this.downloadListView.SelectionChanged += this.OnSelectionChanged;
            this.downloadListView.Reordered += this.OnReordered;
            this.downloadListView.RegisterCommand("OPEN_FILE", new OpenCommand(this));
            this.downloadListView.RegisterCommand("OPEN_FOLDER", new OpenFolderCommand(this));
            this.downloadListView.RegisterCommand(
                "SHOW_DETAILS",
                new ShowDownloadDetailsCommand(this, this.engine, this.container.GetService<IHistoryBrowser>()));
            this.downloadListView.RegisterCommand("SAVE_OUTPUT_AS", new SaveOutputAsCommand(this, this.engine));
            this.downloadListView.RegisterCommand("RELOCATE_OUTPUT_TO", new RelocateOutputCommand(this, this.engine));
            this.downloadListView.RegisterCommand(
                "CLEAR_OUTPUT_PROGRESS", new ClearOutputProgressCommand(this, this.engine));
            this.downloadListView.RegisterCommand("START", new StartDownloadCommand(this, this.engine));
            this.downloadListView.RegisterCommand("START_ALL", new StartAllCommand(this, this.engine));
            this.downloadListView.RegisterCommand("STOP", new StopDownloadCommand(this, this.engine));
            this.downloadListView.RegisterCommand("STOP_ALL", new StopAllCommand(this, this.engine));
            this.downloadListView.RegisterCommand(
                "SET_PRIORITY", new ChangePriorityCommandBuilder(this, this.engine));
            this.downloadListView.RegisterCommand("RENAME", new RenameCommand(this, this.engine));
            this.downloadListView.RegisterCommand("MERGE_TO", new MergeWithCommandBuilder(this, this.engine));
            this.downloadListView.RegisterCommand("COPY_LINK", new CopyLinkCommandBuilder(this, this.engine));
            this.downloadListView.RegisterCommand("OPEN_LINK", new OpenLinkInBrowserCommandBuilder(this, this.engine));
            this.downloadListView.RegisterCommand(
                "SHOW_LOGS",
                new ShowItemLogsCommand(
                    this, this.container.GetService<ILoggingManager>(), this.container.GetService<IHistoryBrowser>()));
            this.downloadListView.RegisterCommand("REMOVE", new RemoveDownloadCommand(this, this.engine));
            this.downloadListView.RegisterCommand(
                "REMOVE_SOURCE", new RemoveSourceCommandBuilder(this, this.engine));
            // RemoveFinishedCommand is shared by both views and told which direction to act on;
            // the upload view gets its own instance with EntryDirection.Upload.
            this.downloadListView.RegisterCommand(
                "REMOVE_FINISHED", new RemoveFinishedCommand(this, this.engine, EntryDirection.Download));
        }

        private void InitializeUploadView()
        {
            this.uploadListView = this.ucItems;
            this.uploadListView.RegisterCommand(
                "CREATE_TASK",
                new CreateTaskCommand(this, this.engine, this.container.GetService<IHostingsService>()));
            this.uploadListView.RegisterCommand(
                "SHOW_DETAILS",
                new ShowUploadDetailsCommand(this, this.engine, this.container.GetService<IHostingsService>()));
            this.uploadListView.RegisterCommand("START", new StartUploadCommand(this, this.engine));
            this.uploadListView.RegisterCommand("STOP", new StopUploadCommand(this, this.engine));
            this.uploadListView.RegisterCommand("REMOVE", new RemoveUploadCommand(this, this.engine));
            this.uploadListView.RegisterCommand(
                "REMOVE_FINISHED", new RemoveFinishedCommand(this, this.engine, EntryDirection.Upload));
        }

        protected override void OnLoad(EventArgs e)
        {
            // Copies the form's icon to the tray icon; the form hides its own icon (ShowIcon is
            // false).
            this.niMain.Icon = this.Icon;

            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            var configurationService = this.container.GetService<IConfigurationService<Configuration>>();

            // With no saved configuration yet, the options dialog opens on first show, by clicking
            // the menu item so its bound command runs.
            if (!configurationService.Exists())
            {
                this.mnuToolsOptions.PerformClick();
            }

            base.OnShown(e);
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // At system shutdown the confirmation is skipped and the engine is simply stopped.
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                this.engine.Stop();

                return;
            }

            var text = "Do you really want to close MDownloader?";

            // Any answer other than Yes cancels the close and leaves the engine running.
            if (MessageBox.Show(this, text, this.Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                e.Cancel = true;

                return;
            }

            this.engine.Stop();
        }

        /// <summary>
        /// Runs on the window thread every 1000 ms through tmrMain. The version check only queues
        /// work, so it costs little. The status bar and the change set are handled before the
        /// running-speed refresh, and the toolbar bindings are refreshed last so buttons reflect
        /// the new state.
        /// </summary>
        [ExceptionHandled]
        private void OnTick(object sender, EventArgs e)
        {
            this.CheckNewVersion();
            this.ProcessStatusBarUpdates();
            this.ProcessUpdates();
            this.UpdateSpeeds();
            this.UpdateSpeedChart();
            this.tsMain.RefreshBindings();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        [ExceptionHandled]
        private void CheckNewVersion()
        {
            // Example: after a check at 10:00, ticks before 12:00 return here; a tick at or after
            // 12:00 proceeds.
            if (this.lastUpdateCheck + UpdateCheckDelay > DateTime.Now)
            {
                return;
            }

            // The timestamp moves only if the work item was queued, so a failed queue is retried
            // on the next tick.
            if (ThreadPool.QueueUserWorkItem(this.CheckNewVersionCallback))
            {
                this.lastUpdateCheck = DateTime.Now;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Every exception is caught and logged here, because an
        /// exception escaping a thread-pool callback would end the process.
        /// </summary>
        private void CheckNewVersionCallback(object state)
        {
            try
            {
                var autoUpdateService = this.container.GetService<IAutoUpdateService>();
                var isNewVersionAvaliable = autoUpdateService.IsNewerVersionAvailable();

                if (isNewVersionAvaliable)
                {
                    this.NotifyAboutNewerVersion(autoUpdateService.GetNewestVersionInfo());
                }
            }
            catch (Exception ex)
            {
                this.logger.Log(
                    DownloaderFactory.Source,
                    LogLevel.Fatal,
                    string.Format("Checking new version failed. Reason: '{0}'.", ex.Message));
            }
        }

        /// <summary>
        /// Called from the pool thread; unlike OnItemAdded, it does not use BeginInvoke mode.
        /// </summary>
        [MethodSynchronizer]
        private void NotifyAboutNewerVersion(string version)
        {
            var message = string.Format("New version is available: {0}", version);

            // The balloon stays for ten seconds, and the Homepage menu item's click is passed as
            // the action to run.
            this.niMain.ShowMessage(message, TimeSpan.FromSeconds(10), this.mnuHelpHomepage.PerformClick);
        }

        private void UpdateSpeedChart()
        {
            this.ucSpeed.Update();
        }

        private void ProcessStatusBarUpdates()
        {
            var historyService = this.container.GetService<IHistoryService>();
            // Totals use a null range over the whole download or upload history line and sum every
            // value.
            var downloaded =
                new DataSize(
                    default(DataSizeMode),
                    historyService.Get(Constants.DownloadHistoryLineId, null, null).Aggregate<long>(x => x.Sum(y => y)));
            var uploaded =
                new DataSize(
                    default(DataSizeMode),
                    historyService.Get(Constants.UploadHistoryLineId, null, null).Aggregate<long>(x => x.Sum(y => y)));
            // Average rate over the last 30 seconds: the sum is divided by 30. For example,
            // 3,000,000 bytes logged in that window gives 100,000 per second. Integer division
            // truncates, so a total under 30 shows zero.
            var downloadSpeed =
                new Speed(
                    historyService.Get(Constants.DownloadHistoryLineId, DateTime.Now.AddSeconds(-30), DateTime.Now)
                        .Aggregate<long>(x => x.Sum(y => y)) / 30);
            var uploadSpeed =
                new Speed(
                    historyService.Get(Constants.UploadHistoryLineId, DateTime.Now.AddSeconds(-30), DateTime.Now)
                        .Aggregate<long>(x => x.Sum(y => y)) / 30);
            var engineStatus = this.engine.Status;

            this.stsDownloaded.Text = string.Format("{0} | {1}", downloaded, downloadSpeed.ToString(default(SpeedFormat)));
            this.stsUploaded.Text = string.Format("{0} | {1}", uploaded, uploadSpeed.ToString(default(SpeedFormat)));
            this.stsStatus.Text = engineStatus.ToString();
            // Only Started and Paused toggle the pause and resume items; any other status leaves
            // them as they were.
            switch (engineStatus)
            {
                case Draridex.Commons.Downloader.EngineStatus.Started:
                    this.mnuActionPauseEngine.Enabled = true;
                    this.mnuActionResumeEngine.Enabled = false;

                    break;
                case Draridex.Commons.Downloader.EngineStatus.Paused:
                    this.mnuActionPauseEngine.Enabled = false;
                    this.mnuActionResumeEngine.Enabled = true;

                    break;
            }
        }

        private void UpdateSpeeds()
        {
            // Only entries in Downloading status get this per-tick Dynamic refresh; other entries
            // are refreshed through the change set.
            var runningDownloads =
                this.engine.GetAllEntries(EntryDirection.Download)
                    .OfType<DownloadEntry>()
                    .Where(entry => entry.Status == DownloadStatus.Downloading);

            this.downloadListView.UpdateItems(DownloadEntryUpdate.Dynamic, runningDownloads.ToArray());
        }

        /// <summary>
        /// The set is copied and cleared under its lock, and the views are updated after the lock
        /// is released, so engine threads calling OnItemChanged wait only for the copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ProcessUpdates()
        {
            DownloadEntry[] downloads = null;
            UploadEntry[] uploads = null;

            lock (this.changes)
            {
                downloads = this.changes.OfType<DownloadEntry>().ToArray();
                uploads = this.changes.OfType<UploadEntry>().ToArray();

                this.changes.Clear();
            }

            // A group with no changes skips its view call entirely.
            if (downloads.Length > 0)
            {
                this.downloadListView.UpdateItems(
                    DownloadEntryUpdate.Index | DownloadEntryUpdate.Name | DownloadEntryUpdate.Status
                    | DownloadEntryUpdate.Size | DownloadEntryUpdate.Progress | DownloadEntryUpdate.Speed
                    | DownloadEntryUpdate.Estimation,
                    downloads);
            }

            if (uploads.Length > 0)
            {
                this.uploadListView.UpdateItems(
                    UploadEntryUpdate.Name | UploadEntryUpdate.Status | UploadEntryUpdate.Size
                    | UploadEntryUpdate.Progress | UploadEntryUpdate.Speed | UploadEntryUpdate.Estimation,
                    uploads);
            }
        }

        [ExceptionHandled]
        private void OnConfigurationChanged(object sender, EventArgs e)
        {
            // Colouring and the captcha beep are re-read from the engine on every configuration
            // change.
            this.downloadListView.RegisterColouring(this.engine.Downloads.GetColouring());
            this.ucCaptcha.BeepOnCaptcha = this.engine.IsBeepOnCaptchaEnabled();
        }

        [ExceptionHandled]
        private void OnReordered(object sender, DownloadEntryGroupEventArgs e)
        {
            // The new order is applied to the engine first, then every download's Index is
            // refreshed, since moving one entry can shift the index of all the others.
            this.engine.Downloads.SetOrder(e.Targets);

            this.downloadListView.UpdateItems(
                DownloadEntryUpdate.Index, 
                this.engine.GetAllEntries(EntryDirection.Download)
                .OfType<DownloadEntry>().ToArray());
        }

        [ExceptionHandled]
        private void OnSelectionChanged(object sender, EntryEventArgs e)
        {
            // A null target means nothing is selected, so all detail labels and the progress map
            // are cleared.
            if (e.Target == null)
            {
                this.lblCurrentProviderValue.ResetText();
                this.lblAvailableProvidersValue.ResetText();
                this.lblDestinationValue.ResetText();
                this.ucProgress.SetData(new bool[] { });
            }
            else
            {
                var downloadEntry = (DownloadEntry)e.Target;
                var details = this.engine.GetDetails(downloadEntry);

                // Cleared first so that an entry with no destination does not keep showing the
                // previously selected one.
                this.lblDestinationValue.ResetText();

                if (details != null)
                {
                    var resources = details.Entry.Resources;

                    // One provider name per resource, sorted; the Distinct below removes repeats
                    // while keeping sorted order. For example, resources served by B, A and A give
                    // "A; B".
                    var availableProviders =
                        resources.Select(source => new { source, provider = details.GetProviderFor(source) })
                            .OrderBy(p => p.provider.Name)
                            .Select(p => p.provider.Name);
                    var currentProviders =
                        details.Entry.Providers.OrderBy(provider => provider.Name)
                            .Select(provider => provider.Name);

                    if (!string.IsNullOrEmpty(details.Entry.Destination))
                    {
                        this.lblDestinationValue.Text = details.Entry.Destination;
                    }

                    this.lblAvailableProvidersValue.Text =
                        string.Join("; ", availableProviders.Distinct().ToArray()).TrimEnd();
                    this.lblCurrentProviderValue.Text =
                        string.Join("; ", currentProviders.Distinct().ToArray()).TrimEnd();

                    // The progress map is requested at 256 cells for the progress strip.
                    this.ucProgress.SetData(downloadEntry.Progress.GetMap(256));
                }
                else
                {
                    // Without details, the providers and progress are cleared; the destination was
                    // already reset above.
                    this.lblCurrentProviderValue.ResetText();
                    this.lblAvailableProvidersValue.ResetText();
                    this.ucProgress.SetData(new bool[] { });
                }
            }

            // Selection-dependent toolbar commands re-evaluate after every selection change.
            this.tsMain.RefreshBindings();
        }

        [ExceptionHandled]
        private void OnApplicationShowRequestByMenu(object sender, EventArgs e)
        {
            this.niMain.ShowApplication();
        }

        [MethodSynchronizer]
        void IExceptionHandler.Handle(Exception ex)
        {
            // Shows the exception's message in an error box owned by this form.
            MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Posted to the window thread without waiting: the engine raises ItemAdded while it holds
        /// its lock, which the selection's details take on the window thread.
        /// </summary>
        [MethodSynchronizer(MethodSynchronizerMode.BeginInvoke)]
        [ExceptionHandled]
        private void OnItemAdded(object sender, EntryEventArgs e)
        {
            // An entry goes to the view interface matching its type; the two checks are
            // independent, so an entry of neither type only triggers the toolbar refresh.
            if (e.Target is DownloadEntry)
            {
                this.downloadListView.AddItems((DownloadEntry)e.Target);
            }

            if (e.Target is UploadEntry)
            {
                this.uploadListView.AddItems((UploadEntry)e.Target);
            }

            this.tsMain.RefreshBindings();
        }

        [MethodSynchronizer]
        [ExceptionHandled]
        private void OnItemRemoved(object sender, EntryEventArgs e)
        {
            if (e.Target is DownloadEntry)
            {
                this.downloadListView.RemoveItems((DownloadEntry)e.Target);
            }

            if (e.Target is UploadEntry)
            {
                this.uploadListView.RemoveItems((UploadEntry)e.Target);
            }

            this.tsMain.RefreshBindings();
        }

        [ExceptionHandled]
        private void OnItemChanged(object sender, EntryEventArgs e)
        {
            // HashSet.Add keeps an existing equal element, so removing first makes the set hold
            // the instance from this latest event. Null targets are ignored.
            lock (this.changes)
            {
                if (e.Target != null)
                {
                    this.changes.Remove(e.Target);
                    this.changes.Add(e.Target);
                }
            }
        }

        private void OnCaptchaVisibleChanged(object sender, EventArgs e)
        {
            // The splitter follows the captcha pane's visibility, so hiding the pane leaves no
            // stray splitter.
            this.splCaptchas.Visible = this.ucCaptchaHost.Visible;
        }

        private void OnLogsPanelVisibleChanged(object sender, EventArgs e)
        {
            // Same rule for the bottom panel and its splitter.
            this.splBottom.Visible = this.pnlBottom.Visible;
        }
    }
}
