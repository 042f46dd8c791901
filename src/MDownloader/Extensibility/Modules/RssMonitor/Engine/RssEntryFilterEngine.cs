/*
 * Narrows a sequence of RSS entries to those that meet every criterion in a filter specification.
 * A criterion is skipped when its specification value is empty, null, zero or false, so an unset
 * field never excludes an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MDownloader.Engine.Common;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of filter calls.
    /// </summary>
    internal sealed class RssEntryFilterEngine
    {
        /// <summary>
        /// Returns a lazy sequence, so every condition is re-evaluated each time the result is
        /// enumerated. The size, provider and empty-entry checks look only at active files.
        /// </summary>
        public IEnumerable<RssEntry> Filter(IEnumerable<RssEntry> entries, RssEntryFilterSpecification specification)
        {
            // The provider and file-name subqueries are built for each entry but only run when a
            // later Where calls Any on them. Because each Where short-circuits, Provider.Id and
            // TitleFragment.ToLower are reached only after that field's null or empty check has
            // passed. Title matching is case-insensitive: the fragment "news" matches the title
            // "Daily NEWS" or any file whose name contains it.
            return entries.Select(entry => new
                                               {
                                                   entry,
                                                   providerCondition = entry.GetFiles(RssFileState.Active).SelectMany(resource => resource.GetResources(), (resource, source) => new { resource, source }).Where(e => e.source.Provider == specification.Provider.Id).Select(e => e.resource)
                                               })
                .Select(c => new
                                 {
                                     c,
                                     filesCondition = c.entry.GetFiles().Where(@file => @file.Name.ToLower().Contains(specification.TitleFragment.ToLower()))
                                 })
                .Where(e => String.IsNullOrEmpty(specification.TitleFragment) || e.c.entry.Title.ToLower().Contains(specification.TitleFragment.ToLower()) || e.filesCondition.Any())
                .Where(e => specification.MinimumPublicationTime == null || e.c.entry.Published > specification.MinimumPublicationTime.Value)
                .Where(e => specification.Provider == null || e.c.providerCondition.Any())
                .Where(e => specification.MinimumTotalSize == DataSize.Zero || e.c.entry.GetTotalSize(RssFileState.Active) >= specification.MinimumTotalSize)
                .Where(e => !specification.HideEmptyEntries || e.c.entry.GetFiles(RssFileState.Active).Length > 0)
                .Select(e => e.c.entry);
        }
    }
}
