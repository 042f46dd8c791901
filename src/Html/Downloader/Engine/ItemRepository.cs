/*
 * Keeps download and upload items in memory, keyed by Guid. It loads them from the serializer when
 * constructed and writes the full item list back through the same serializer after each add, each
 * successful remove and each change event raised by a stored item. Add and Remove take the ids
 * lock and then the items lock, while readers take only one of them. Download items also get their
 * output progress watched. Once 128 bytes are readable, password and fakeness detectors run and
 * their results are stored on the item.
 */
using System;
using System.IO;
using System.Linq;
using MDownloader.Engine.Impl;

namespace Html.Downloader.Engine
{
    /// <summary>
    /// Represents the repository that holds items.
    /// </summary>
    internal sealed class ItemRepository
    {
        #region Fields
        /// <summary>
        /// Mirrors the dictionary keys so Contains can answer under its own lock without waiting on
        /// the items lock.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<Guid> ids;
        private readonly System.Collections.Generic.Dictionary<Guid, Item> items;
        private readonly ItemSerializer serializer;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes repository.
        /// </summary>
        /// <param name="serializer">Serializer instance that writes items to disk.</param>
        public ItemRepository(ItemSerializer serializer)
        {
            this.ids = new System.Collections.Generic.HashSet<Guid>();
            this.items = new System.Collections.Generic.Dictionary<Guid, Item>();
            this.serializer = serializer;

            // Each loaded item goes through the public Add, so it gets an index and handlers, and
            // the whole list is re-serialized once per loaded item.
            foreach (var item in serializer.Deserialize())
                 this.Add(item);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds new item.
        /// </summary>
        public void Add(Item item)
        {
            // Remove takes the two locks in this same order, so the two methods cannot each hold
            // one lock while waiting for the other.
            lock (this.ids)
            {
                lock (this.items)
                {
                    this.AddInternal(item);
                    // Serialize locks items again; Monitor locks are re-entrant on the same
                    // thread, so this does not block.
                    this.Serialize();
                }
            }
        }

        /// <summary>
        /// Adds new item.
        /// </summary>
        private void AddInternal(Item item)
        {
            this.ids.Add(item.Id);
            // Dictionary.Add throws ArgumentException on a duplicate Id, so a second item with
            // that Id never reaches the index or event code below.
            this.items.Add(item.Id, item);

            // Index 0 means no index has been assigned yet. The new item is already in the
            // dictionary, so ids.Count is at least 1 and Max includes its own 0. For example,
            // existing indexes 1, 2 and 5 give 6, and an empty repository gives 0 + 1 = 1.
            if (item.Index == 0)
                item.Index = this.ids.Count > 0
                           ? this.items.Max(x => x.Value.Index) + 1
                           : 1;

            // Items of any other type are stored and saved but get no handlers, so their changes
            // are not saved automatically.
            switch (item.Type)
            {
                case ItemType.Download:
                    AttachEvents((DownloadItem)item);
                    break;
                case ItemType.Upload:
                    AttachEvents((UploadItem)item);
                    break;
            }
        }

        /// <summary>
        /// Removes item from collection using given ID.
        /// </summary>
        public bool Remove(Guid id)
        {
            lock (this.ids)
            {
                lock (this.items)
                {
                var item = this.items.ContainsKey(id)
                         ? this.items[id]
                         : null;

                // Handlers are detached and the list saved only when the id was found and removed
                // from both collections; otherwise nothing changes and false is returned.
                if (item != null &&
                    this.ids.Remove(id) && this.items.Remove(id))
                {
                    switch (item.Type)
                    {
                        case ItemType.Download:
                            DetachEvents((DownloadItem)item);
                            break;
                        case ItemType.Upload:
                            DetachEvents((UploadItem)item);
                            break;
                    }

                    this.Serialize();

                    return true;
                }

                    return false;
                }
            }
        }

        /// <summary>
        /// Specifies that list contains item.
        /// </summary>
        public bool Contains(Guid id)
        {
            lock (this.ids)
                return this.ids.Contains(id);
        }

        /// <summary>
        /// Returns null for an unknown id; a stored item that is not a T makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public T Get<T>(Guid id) where T : Item
        {
            lock (this.items)
                return this.items.ContainsKey(id)
                     ? (T)this.items[id]
                     : null;
        }

        /// <summary>
        /// 创建 <see cref="System.Collections.Generic.Dictionary{TKey,TValue}.ValueCollection"/> 中包含  <see cref="System.Collections.Generic.Dictionary{TKey,TValue}"/> 中的元素的副本的数组。
        /// </summary>
        /// <returns>具有 <see cref="System.Collections.Generic.Dictionary{TKey,TValue}.ValueCollection"/> 中包含的元素的副本的数组。</returns>
        public Item[] ToArray()
        {
            // Returns a snapshot array, so callers can enumerate it after the lock is released
            // while other threads add or remove items.
            lock (this.items)
                return this.items.Values.ToArray();
        }

        private void AttachEvents(DownloadItem item)
        {
            item.IndexChanged += this.OnItemChanged;
            item.NameChanged += this.OnItemChanged;
            item.LocationChanged += this.OnItemChanged;
            item.FolderChanged += this.OnItemChanged;
            item.PriorityChanged += this.OnItemChanged;
            item.StatusChanged += this.OnItemChanged;
            item.SizeChanged += this.OnItemChanged;
            item.SourceAdded += this.OnItemChanged;
            item.SourceChanged += this.OnItemChanged;
            item.SourceRemoved += this.OnItemChanged;

            // Runs the checks with the current progress so an item loaded part-way through its
            // download gets its flags before any progress event arrives.
            CalculateProtection(item, item.Output.GetProgress());
            CalculateFakeness(item, item.Output.GetProgress());
            item.Output.ProgressChanged += this.OnItemOutputProgressChanged;
        }

        private void AttachEvents(UploadItem item)
        {
            item.IndexChanged += this.OnItemChanged;
            item.NameChanged += this.OnItemChanged;
            item.StatusChanged += this.OnItemChanged;
            item.FileAdded += this.OnItemChanged;
            item.FileRemoved += this.OnItemChanged;
            item.PointAdded += this.OnItemChanged;
            item.PointRemoved += this.OnItemChanged;
            item.LinkChanged += this.OnItemChanged;
        }

        private void DetachEvents(DownloadItem item)
        {
            item.IndexChanged -= this.OnItemChanged;
            item.NameChanged -= this.OnItemChanged;
            item.LocationChanged -= this.OnItemChanged;
            item.FolderChanged -= this.OnItemChanged;
            item.PriorityChanged -= this.OnItemChanged;
            item.StatusChanged -= this.OnItemChanged;
            item.SizeChanged -= this.OnItemChanged;
            item.SourceAdded -= this.OnItemChanged;
            item.SourceChanged -= this.OnItemChanged;
            item.SourceRemoved -= this.OnItemChanged;
            item.Output.ProgressChanged -= this.OnItemOutputProgressChanged;
        }

        private void DetachEvents(UploadItem item)
        {
            item.IndexChanged -= this.OnItemChanged;
            item.NameChanged -= this.OnItemChanged;
            item.StatusChanged -= this.OnItemChanged;
            item.FileAdded -= this.OnItemChanged;
            item.FileRemoved -= this.OnItemChanged;
            item.PointAdded -= this.OnItemChanged;
            item.PointRemoved -= this.OnItemChanged;
            item.LinkChanged -= this.OnItemChanged;
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Synchronized locks on this repository instance, so only one progress event runs the
        /// detectors at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void OnItemOutputProgressChanged(object sender, ItemOutputEventArgs e)
        {
            this.CalculateProtection(e.Owner, e.Progress);
            this.CalculateFakeness(e.Owner, e.Progress);
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            this.Serialize();
        }
        #endregion

        #region Auxillary methods
        private void CalculateProtection(DownloadItem item, long progress)
        {
            // Zero progress clears the flag, so a restarted download is checked again once 128
            // bytes exist.
            if (progress == 0)
                item.IsProtected = null;

            // The check runs once per item: after IsProtected has a value, later progress events
            // skip it until progress drops back to 0.
            if (!item.IsProtected.HasValue && progress >= 128 &&
                item.Output.CanGetBytes(128))
            {
                PasswordDetector detector = new PasswordDetector();
                var bytes = item.Output.GetBytes(128);
                var isPasswordProtected = detector.IsProtected(bytes);
                item.IsProtected = isPasswordProtected;
            }
        }

        private void CalculateFakeness(DownloadItem item, long progress)
        {
            // For names not ending in ".rar" the flag is cleared on every call, so the check below
            // runs again on each progress event once 128 bytes are readable.
            if (progress == 0 ||
                !item.Name.ToLower().EndsWith(".rar"))
            {
                item.IsSuspected = null;
            }

            if (!item.IsSuspected.HasValue && progress >= 128 &&
                item.Output.CanGetBytes(128))
            {
                FakenessDetector detector = new FakenessDetector();
                var bytes = item.Output.GetBytes(128);
                // The extension is passed in lower case; for example, "Movie.RAR" yields ".rar".
                var isFakenessSuspected = detector.IsSuspected(bytes, System.IO.Path.GetExtension(item.Name).ToLower());
                item.IsSuspected = isFakenessSuspected;
            }
        }

        /// <summary>
        /// Copies the values under the items lock and writes outside it, so disk writes do not
        /// block readers. The serializer lock keeps two writes from overlapping.
        /// </summary>
        private void Serialize()
        {
            Item[] items = null;
            lock (this.items)
                items = this.items.Values.ToArray();

            lock (this.serializer)
                this.serializer.Serialize(items);
        }
        #endregion
    }
}
