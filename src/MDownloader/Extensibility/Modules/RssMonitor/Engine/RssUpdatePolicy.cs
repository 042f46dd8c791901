/*
 * Decides whether an entry or a file is due for another check at a given moment, spacing the
 * checks further apart as the item ages.
 */
using System;

namespace MDownloader.Extensibility.Modules.RssMonitor.Engine {
    internal class RssUpdatePolicy {
        private readonly TimeSpan oldEntryDelay;
        private readonly TimeSpan newEntryDelay;

        public RssUpdatePolicy(TimeSpan oldEntryDelay,
                               TimeSpan newEntryDelay) {
            this.oldEntryDelay = oldEntryDelay;
            this.newEntryDelay = newEntryDelay;
        }

        public Boolean ShouldBeUpdatedAt(DateTime day,
                                         RssEntry entry) {
            // Past 14 days the gap grows with age. An entry published on day 0 and last updated on
            // day 20 is due only once the day passes 40.
            if (entry.Published + TimeSpan.FromDays(14) < day) {
                return (entry.Updated - entry.Published) < (day - entry.Updated);
            }
            if (entry.Published + TimeSpan.FromDays(7) < day) {
                return (entry.Updated + oldEntryDelay) < day;
            }
            return (entry.Updated + newEntryDelay) < day;
        }

        public Boolean ShouldBeUpdatedAt(DateTime day,
                                         RssFile file) {
            //4 hours
            if ((file.Verified - file.Owner.Published).TotalHours < 4) {
                return false;
            }
            // A file verified 10 hours after its entry was published becomes due once more than 10
            // hours have passed since that check.
            if ((file.Verified - file.Owner.Published) < (day - file.Verified)) {
                return true;
            }
            return false;
        }
    }
}
