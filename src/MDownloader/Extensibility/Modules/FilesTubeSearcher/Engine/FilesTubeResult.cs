/*
 * Holds one page, or a merged set of pages, of FilesTube entries, together with the reported total
 * and page number. The sealed flag is one-way: once set, it stays set. The engine sets it when
 * further paging would add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    internal sealed class FilesTubeResult
    {
        public static readonly FilesTubeResult Empty = new FilesTubeResult();

        private readonly List<FilesTubeEntry> entries = new List<FilesTubeEntry>();
        private int total;
        private int page;
        private bool isSealed;

        public int Total
        {
            get { return this.total; }
            set { this.total = value; }
        }

        public int Page
        {
            get { return this.page; }
            set { this.page = value; }
        }

        public int Count
        {
            get { return this.entries.Count; }
        }

        public bool HasEntries
        {
            get { return this.entries.Count > 0; }
        }

        public bool IsSealed
        {
            get { return this.isSealed; }
        }

        public FilesTubeEntry[] GetEntries()
        {
            // The entries are copied into an array, so callers cannot change the internal list.
            return this.entries.ToArray();
        }

        public FilesTubeEntry[] GetEntries(Predicate<FilesTubeEntry> predicate)
        {
            return this.entries.Where(x => predicate(x)).ToArray();
        }

        public void AddEntry(FilesTubeEntry entry)
        {
            this.entries.Add(entry);
        }

        /// <summary>
        /// Keeps the entries that pass the predicate, in page order. Total is the smallest total
        /// reported and Page the largest page. For example, totals 120, 118, 118 on pages 1 to 3
        /// give Total 118 and Page 3. An empty array leaves both at 0.
        /// </summary>
        public static FilesTubeResult Merge(
            Predicate<FilesTubeEntry> predicate,
            FilesTubeResult[] results)
        {
            FilesTubeResult retval = new FilesTubeResult();
            foreach (FilesTubeResult result in results)
            {
                foreach (FilesTubeEntry entry in result.GetEntries(predicate))
                {
                    retval.AddEntry(entry);
                }
            }

            // Figure out page and number of total entries
            if (results.Any())
            {
                retval.Total = results.Min(x => x.Total);
                retval.Page = results.Max(x => x.Page);
            }

            // If at least one result is sealed, then seal the whole bunch
            if (results.Any(x => x.IsSealed))
            {
                retval.Seal();
            }
            return retval;
        }

        public void Seal()
        {
            this.isSealed = true;
        }
    }
}
