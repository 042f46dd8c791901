/*
 * Shows and edits one upload entry: its name, its files, the hosting points (provider plus
 * account) it goes to, and the links that come back. The controller holds the data. Button clicks
 * call controller methods, and the three list views change only when the controller raises its
 * Added and Removed events. The handlers are attached before Initialize runs, so anything the
 * controller announces from the start reaches the lists. On close the handlers are detached and
 * the controller is disposed.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Extensions;
using Html.Downloader.Forms.Commands.Details;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using Html.Downloader.Engine;
using Draridex.Commons.Extensions.Commands;

namespace Html.Downloader.Forms
{
    internal partial class UploadDetailsForm : Form, IExceptionHandler
    {
        /// <summary>
        /// Holds the entry's data. Every list view row mirrors an object this controller reported
        /// through an event.
        /// </summary>
        private readonly UploadDetailsController controller;

        public UploadDetailsForm(IEngineService engine,
            IHostingsService hostings,
            UploadEntry entry)
        {
            InitializeComponent();

            controller = new UploadDetailsController(engine, hostings, entry);

            // lvFiles
            lvFiles.Spring(chFilesName);
            // The edit slot is null, so only add and remove are wired to the list. The designer
            // starts the remove button disabled.
            lvFiles.BindNewEditAndRemove(btnFilesAdd, null, btnFilesRemove);
            // The sorter reads each item's Tag, so every row in lvFiles must carry an UploadFile.
            // BuildItem(UploadFile) sets that Tag.
            lvFiles.ListViewItemSorter = new FileComparer();

            // lvProviders
            lvProviders.BindNewEditAndRemove(btnProvidersAdd, null, btnProvidersRemove);
            lvProviders.ListViewItemSorter = new ProviderComparer();

            // lvLinks
            lvLinks.Spring(chLinksName);
            lvLinks.ListViewItemSorter = new LinkComparer();
            // Both menu commands work on whatever lvLinks's selector reports as selected.
            ctxLinks.Bind(lvLinks.ToSelector(), ctxLinksOpenInBrowser, new OpenLinkInBrowserCommand(this));
            ctxLinks.Bind(lvLinks.ToSelector(), ctxLinksCopyToClipboard, new CopyLinksCommand(this));

            // Generic code
            AttachEvents();
            // This runs after AttachEvents, so any events raised by controller.Initialize already
            // have handlers.
            Initialize();
        }

        protected override void OnClosed(EventArgs e)
        {
            DetachEvents();
            // The controller is disposed only after its events are detached, so no handler runs
            // against a closing form.
            controller.Dispose();
            base.OnClosed(e);
        }

        private void Initialize()
        {
            tbName.Text = controller.Name;
            // The name is always filled in, but it can be edited only when the controller allows a
            // rename.
            tbName.ReadOnly = !controller.CanChangeName();
            controller.Initialize();
        }

        /// <summary>
        /// All three lists are cleared first because Initialize fills them again through events,
        /// and entries announced again would otherwise appear twice.
        /// </summary>
        private void Reload()
        {
            lvFiles.Items.Clear();
            lvProviders.Items.Clear();
            lvLinks.Items.Clear();
            Initialize();
        }

        private void AttachEvents()
        {
            controller.FileAdded += OnFileAdded;
            controller.FileRemoved += OnFileRemoved;
            controller.PointAdded += OnPointAdded;
            controller.PointRemoved += OnPointRemoved;
            controller.LinkAdded += OnLinkAdded;
            controller.LinkRemoved += OnLinkRemoved;
        }

        private void DetachEvents()
        {
            controller.FileAdded -= OnFileAdded;
            controller.FileRemoved -= OnFileRemoved;
            controller.PointAdded -= OnPointAdded;
            controller.PointRemoved -= OnPointRemoved;
            controller.LinkAdded -= OnLinkAdded;
            controller.LinkRemoved -= OnLinkRemoved;
        }

        private ListViewItem BuildItem(UploadFile file)
        {
            string name = file.Name;
            // The size is shown through its plain ToString, with no formatting here.
            string size = file.Size.ToString();

            return new ListViewItem(new[] {name, size})
             {Tag = file};
        }

        private ListViewItem BuildItem(UploadPoint point)
        {
            string name = point.Provider.Name;
            string account = point.Account.Name;

            return new ListViewItem(new[] { name, account })
             { Tag = point };
        }

        private ListViewItem BuildItem(UploadLink link)
        {
            string name = link.Value != null ? link.Value.ToString() : string.Empty;
            string file = link.File.Name;
            string account = link.Point.Account.Name;
            string status = Enum.GetName(typeof(UploadLinkStatus), link.Status);

            // Groups are keyed by the provider Id as a string. A missing key returns null, so the
            // first link for a provider creates its group, titled with the provider name. For
            // example, three links to one provider share one group.
            ListViewGroup parent = lvLinks.Groups[link.Point.Provider.Id.ToString()] ??
                lvLinks.Groups.InsertSorted(new ListViewGroup(link.Point.Provider.Id.ToString(), link.Point.Provider.Name) { Tag = link.Point.Provider });

            return new ListViewItem(new[] { name, file, account, status })
             { Group = parent, Tag = link };
        }

        [MethodSynchronizer]
        [ExceptionHandled]
        private void OnFileAdded(object sender, ObjectEventArgs<UploadFile> e)
        {
            lvFiles.Items.Add(BuildItem(e.Target));
        }

        [MethodSynchronizer]
        [ExceptionHandled]
        private void OnFileRemoved(object sender, ObjectEventArgs<UploadFile> e)
        {
            // Rows are matched by reference equality on Tag, so only rows built for this exact
            // UploadFile instance are removed.
            foreach (ListViewItem item in lvFiles.GetAllItems().Where(x => x.Tag == e.Target))
                item.Remove();
        }

        [ExceptionHandled]
        private void OnFileAdd(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
                ofd.SupportMultiDottedExtensions = true;

                if (ofd.ShowDialog(this) != DialogResult.OK)
                    return;

                // The check ignores case through ToLower, so "A.EXE" is caught too. One such file
                // rejects the whole selection before the controller sees any of it.
                if (ofd.FileNames.Any(x => x.ToLower().EndsWith(".exe")))
                    throw new ApplicationException("Don't upload EXE files.");

                controller.AddFiles(ofd.FileNames);
            }
        }

        [ExceptionHandled]
        private void OnFileRemove(object sender, EventArgs e)
        {
            // Only the selected Tags are sent; the rows themselves disappear later, when
            // FileRemoved comes back.
            controller.RemoveFiles(lvFiles.GetSelectedValues<UploadFile>());
        }

        [MethodSynchronizer]
        [ExceptionHandled]
        private void OnPointAdded(object sender, ObjectEventArgs<UploadPoint> e)
        {
            lvProviders.Items.Add(BuildItem(e.Target));
        }

        [MethodSynchronizer]
        [ExceptionHandled]
        private void OnPointRemoved(object sender, ObjectEventArgs<UploadPoint> e)
        {
            foreach (ListViewItem item in lvProviders.GetAllItems().Where(x => x.Tag == e.Target))
                item.Remove();
        }

        [ExceptionHandled]
        private void OnProviderAdd(object sender, EventArgs e)
        {
            using (AccountSelectorForm form = new AccountSelectorForm(controller))
            {
                // Each chosen point goes straight to the controller, and its row arrives later
                // through PointAdded.
                form.PointChosen += (s, args) 
                    => controller.AddPoint(args.Target.Provider, args.Target.Account);

                form.ShowDialog(this);
            }
        }

        [ExceptionHandled]
        private void OnProviderRemove(object sender, EventArgs e)
        {
            controller.RemovePoints(lvProviders.GetSelectedValues<UploadPoint>());
        }

        [ExceptionHandled]
        [MethodSynchronizer]
        private void OnLinkAdded(object sender, ObjectEventArgs<UploadLink> e)
        {
            lvLinks.Items.Add(BuildItem(e.Target));
        }

        [MethodSynchronizer]
        [ExceptionHandled]
        private void OnLinkRemoved(object sender, ObjectEventArgs<UploadLink> e)
        {
            foreach (ListViewItem item in lvLinks.GetAllItems().Where(x => x.Tag == e.Target))
                item.Remove();
        }

        [ExceptionHandled]
        private void OnCommit(object sender, EventArgs e)
        {
            // If Commit throws, DialogResult is never set and the dialog stays open with the typed
            // name.
            controller.Commit(tbName.Text);
            DialogResult = DialogResult.OK;
        }

        #region IExceptionHandler

        /// <summary>
        /// Every exception reported here is shown as an error box titled with the form's caption,
        /// using the synchronizer's BeginInvoke mode.
        /// </summary>
        [MethodSynchronizer(MethodSynchronizerMode.BeginInvoke)]
        void IExceptionHandler.Handle(Exception ex)
        {
            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region Comparers
        /// <summary>
        /// The three comparers cast Tag without a check and order rows by String.Compare. That
        /// comparison is culture-sensitive, and a null name sorts first.
        /// </summary>
        private sealed class FileComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                UploadFile xx = (UploadFile)((ListViewItem)x).Tag;
                UploadFile yy = (UploadFile)((ListViewItem)y).Tag;

                return String.Compare(xx.Name, yy.Name);
            }
        }

        /// <summary>
        /// Points are ordered by provider name only, so two accounts of the same provider compare
        /// as equal.
        /// </summary>
        private sealed class ProviderComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                UploadPoint xx = (UploadPoint)((ListViewItem)x).Tag;
                UploadPoint yy = (UploadPoint)((ListViewItem)y).Tag;

                return String.Compare(xx.Provider.Name, yy.Provider.Name);
            }
        }

        /// <summary>
        /// Links are ordered by file name, and inside a provider group the rows follow that order.
        /// </summary>
        private sealed class LinkComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                UploadLink xx = (UploadLink)((ListViewItem)x).Tag;
                UploadLink yy = (UploadLink)((ListViewItem)y).Tag;

                return String.Compare(xx.File.Name, yy.File.Name);
            }
        }
        #endregion
    }
}
