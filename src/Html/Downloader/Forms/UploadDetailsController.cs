/*
 * Keeps pending changes to an upload entry's files and upload points in local add and remove
 * lists, raising events so a form can show each change, and applies them to the engine only when
 * Commit is called. With no entry yet, Commit creates one from the merged view of the lists; with
 * an entry, it replays each list against the engine's uploads service. Initialize subscribes to
 * engine item changes, which swap in the newest copy of the tracked entry, and replays the
 * existing files, points and links as added events. The account selector side offers providers
 * that support basic upload and accounts not already paired with that provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Html.Downloader.Engine;
using MDownloader.Engine.Common;
using MDownloader.Hostings;
using MDownloader.Hostings.Common;
using AccountInfo = MDownloader.Engine.Common.AccountInfo;

namespace Html.Downloader.Forms
{
    internal sealed class UploadDetailsController : IAccountSelectorController, IDisposable
    {
        private readonly IEngineService engine;
        private readonly IHostingsService hostings;

        /// <summary>
        /// Null until a new task is committed; while null the controller is in create mode.
        /// Replaced by CreateNewTask and by OnEntryChanged.
        /// </summary>
        private UploadEntry entry;

        /// <summary>
        /// Pending edits since the last commit, measured against the entry's own lists; all four
        /// are cleared after each commit.
        /// </summary>
        private readonly IList<UploadFile> filesAdded;
        private readonly IList<UploadFile> filesRemoved;
        private readonly IList<UploadPoint> pointsAdded;
        private readonly IList<UploadPoint> pointsRemoved;

        public UploadDetailsController(IEngineService engine, IHostingsService hostings, UploadEntry entry)
        {
            this.engine = engine;
            this.hostings = hostings;

            this.entry = entry;

            this.filesAdded = new List<UploadFile>();
            this.filesRemoved = new List<UploadFile>();
            this.pointsAdded = new List<UploadPoint>();
            this.pointsRemoved = new List<UploadPoint>();
        }

        private void AttachEvents()
        {
            // Removing first means calling AttachEvents twice still leaves a single subscription.
            engine.Events.ItemChanged -= OnEntryChanged;
            engine.Events.ItemChanged += OnEntryChanged;
        }

        private void DetachEvents()
        {
            engine.Events.ItemChanged -= OnEntryChanged;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnEntryChanged(object sender, EntryEventArgs e)
        {
            // Only a change to the entry with the same Id replaces it, and the target is cast to
            // UploadEntry.
            if (entry != null && e.Target.Id == entry.Id)
            {
                entry = (UploadEntry)e.Target;
            }
        }

        private void CreateNewTask(string name)
        {
            var specification = new UploadEntrySpecification(name);
            specification.AddFiles(GetCurrentFiles());
            specification.AddPoints(GetCurrentPoints());

            // The new entry already holds the merged files and points, so the pending lists are
            // cleared to keep the next commit from applying them again.
            entry = engine.Uploads.Create(specification);

            filesAdded.Clear();
            filesRemoved.Clear();

            pointsAdded.Clear();
            pointsRemoved.Clear();
        }

        private void UpdateCurrentTask()
        {
            // Applied in this order: added files, removed files, added points, removed points.
            foreach (var file in filesAdded)
            {
                engine.Uploads.AddFile(entry, file);
            }
            foreach (var file in filesRemoved)
            {
                engine.Uploads.RemoveFile(entry, file);
            }

            foreach (var point in pointsAdded)
            {
                engine.Uploads.AddPoint(entry, point);
            }
            foreach (var point in pointsRemoved)
            {
                engine.Uploads.RemovePoint(entry, point);
            }

            filesAdded.Clear();
            filesRemoved.Clear();

            pointsAdded.Clear();
            pointsRemoved.Clear();
        }

        private IEnumerable<UploadFile> GetCurrentFiles()
        {
            // Without an entry the current set is just the pending additions.
            var current = Enumerable.Empty<UploadFile>();
            if (entry != null)
            {
                current = entry.GetFiles();
            }

            // Example: entry files {A, B}, removed {B}, added {C} gives {A, C}. Except also drops
            // duplicates and matches by the type's equality. ToArray fixes the result so later
            // list edits do not change it.
            return current.Except(filesRemoved).Concat(filesAdded).ToArray();
        }

        private IEnumerable<UploadPoint> GetCurrentPoints()
        {
            var current = Enumerable.Empty<UploadPoint>();
            if (entry != null)
            {
                current = entry.GetPoints();
            }

            return current.Except(pointsRemoved).Concat(pointsAdded).ToArray();
        }

        /// <summary>
        /// Links have no pending lists; they are read straight from the entry, or empty before one
        /// exists.
        /// </summary>
        private IEnumerable<UploadLink> GetCurrentLinks()
        {
            if (entry == null)
            {
                return Enumerable.Empty<UploadLink>();
            }

            return entry.GetLinks();
        }

        public event EventHandler<ObjectEventArgs<UploadFile>> FileAdded;
        public event EventHandler<ObjectEventArgs<UploadFile>> FileRemoved;
        public event EventHandler<ObjectEventArgs<UploadPoint>> PointAdded;
        public event EventHandler<ObjectEventArgs<UploadPoint>> PointRemoved;
        public event EventHandler<ObjectEventArgs<UploadLink>> LinkAdded;
        public event EventHandler<ObjectEventArgs<UploadLink>> LinkRemoved;

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnFileAdded(UploadFile file)
        {
            // Reading the delegate into a local keeps it from turning null between the check and
            // the call.
            var handler = this.FileAdded;
            if (handler != null)
            {
                handler(this, new ObjectEventArgs<UploadFile>(file));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnFileRemoved(UploadFile file)
        {
            var handler = this.FileRemoved;
            if (handler != null)
            {
                handler(this, new ObjectEventArgs<UploadFile>(file));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnPointAdded(UploadPoint point)
        {
            var handler = this.PointAdded;
            if (handler != null)
            {
                handler(this, new ObjectEventArgs<UploadPoint>(point));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnPointRemoved(UploadPoint point)
        {
            var handler = this.PointRemoved;
            if (handler != null)
            {
                handler(this, new ObjectEventArgs<UploadPoint>(point));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnLinkAdded(UploadLink link)
        {
            var handler = this.LinkAdded;
            if (handler != null)
            {
                handler(this, new ObjectEventArgs<UploadLink>(link));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnLinkRemoved(UploadLink link)
        {
            var handler = this.LinkRemoved;
            if (handler != null)
            {
                handler(this, new ObjectEventArgs<UploadLink>(link));
            }
        }

        /// <summary>
        /// Synchronized locks the instance; the nested On... calls take the same lock again, which
        /// the monitor allows.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Initialize()
        {
            AttachEvents();

            foreach (var file in GetCurrentFiles())
            {
                OnFileAdded(file);
            }

            foreach (var point in GetCurrentPoints())
            {
                OnPointAdded(point);
            }

            foreach (var link in GetCurrentLinks())
            {
                OnLinkAdded(link);
            }
        }

        public string Name
        {
            get
            {
                if (entry == null)
                {
                    return string.Empty;
                }

                return entry.Name;
            }
        }

        public bool CanChangeName()
        {
            // A name can only be chosen before the entry exists; on update Commit ignores the name
            // it is given.
            return entry == null;
        }

        public void Commit(string name)
        {
            if (entry == null)
            {
                // create
                CreateNewTask(name);
            }
            else
            {
                // update
                UpdateCurrentTask();
            }
        }

        public void AddFiles(params string[] filenames)
        {
            foreach (var filename in filenames)
            {
                // Name is the bare file name, path is the full path, and size is read from disk
                // now; a missing file makes FileInfo.Length throw, leaving the earlier files of
                // the call added.
                var name = Path.GetFileName(filename);
                var path = Path.GetFullPath(filename);
                var size = new DataSize(DataSizeMode.Exact, new FileInfo(filename).Length);

                // A fresh Guid each time, so adding the same path twice yields two distinct files.
                var file = new UploadFile(Guid.NewGuid(), name, path, size);

                filesAdded.Add(file);

                OnFileAdded(file);
            }
        }

        public void RemoveFiles(params UploadFile[] files)
        {
            foreach (var file in files)
            {
                // A file added since the last commit is simply dropped from the pending additions;
                // any other is queued for removal from the entry. The removed event is raised in
                // both cases.
                if (filesAdded.Contains(file))
                {
                    filesAdded.Remove(file);
                }
                else
                {
                    filesRemoved.Add(file);
                }

                OnFileRemoved(file);
            }
        }

        public void AddPoint(ProviderInfo provider, AccountInfo account)
        {
            // Points get a fresh Guid too, so nothing here stops the same provider and account
            // pair being added twice.
            var point = new UploadPoint(Guid.NewGuid(), provider, account);

            pointsAdded.Add(point);

            OnPointAdded(point);
        }

        public void RemovePoints(UploadPoint[] points)
        {
            foreach (var point in points)
            {
                // Same rule as for files: cancel a pending addition, or else queue a removal.
                if (pointsAdded.Contains(point))
                {
                    pointsAdded.Remove(point);
                }
                else
                {
                    pointsRemoved.Add(point);
                }

                OnPointRemoved(point);
            }
        }

        ProviderInfo[] IAccountSelectorController.GetAvailableProviders()
        {
            var providers =
                from hosting in hostings.GetAvailableProviders()
                where (hosting.Operations & HostingOperation.BasicUpload) == HostingOperation.BasicUpload 
                select new ProviderInfo(hosting.Id, hosting.Name, ProviderFlag.None);

            return providers.ToArray();
        }

        AccountInfo[] IAccountSelectorController.GetAvailableAccounts(ProviderInfo provider)
        {
            var hosting = hostings.GetProviderById(provider.Id);

            var accounts =
                from account in hostings.GetAvailableAccounts(hosting)
                where GetCurrentPoints().Any(x => x.Provider.Id == provider.Id && x.Account.Id == account.Id) == false
                select new AccountInfo(account.Id, account.Login);

            return accounts.ToArray();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            // Clears the file and point subscribers, then unsubscribes from engine item changes.
            this.FileAdded = null;
            this.FileRemoved = null;
            this.PointAdded = null;
            this.PointRemoved = null;
            DetachEvents();
        }
    }
}
