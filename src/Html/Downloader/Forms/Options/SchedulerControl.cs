/*
 * Lets the user reorder scheduler algorithms in two lists, one for TaskFamily scope and one for
 * IsolationFamily scope, and stores the combined order in a SchedulerSection. Load sorts the
 * algorithms given to the constructor by the saved order, splits them by scope and keeps each
 * algorithm in its item's Tag. Save reads the ids back from those Tags in the lists' current
 * order.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using Draridex.Commons.Downloader.Scheduler;
using Draridex.Commons.Extensions;
using MDownloader.Engine.Configuring;

namespace Html.Downloader.Forms.Options
{
    public partial class SchedulerControl : UserControl, IConfigurator<SchedulerSection>
    {
        private ITaskSchedulerAlgorithmInfo[] algorithms;

        public SchedulerControl(ITaskSchedulerAlgorithmInfo[] algorithms)
        {
            this.algorithms = algorithms;

            InitializeComponent();
            // Each list is linked to its own Up and Down buttons.
            lvTasksPriorities.BindUpAndDown(btnTaskUp, btnTaskDown);
            lvProvidersPriorities.BindUpAndDown(btnProviderUp, btnProviderDown);
        }

        void IConfigurator<SchedulerSection>.Load(SchedulerSection section)
        {
            // Sorted once by the saved order; the Where filters below keep that relative order
            // within each list.
            var orderedAlgorithms = algorithms.OrderBy(x => x.Id, section.GetAlgorithmsOrder()).ToArray();

            // Clearing first makes a repeated Load replace the items rather than append to them.
            lvTasksPriorities.Items.Clear();
            foreach (var provider in orderedAlgorithms.Where(x => x.Scope == TaskSchedulerAlgorithmScope.TaskFamily))
            {
                var name = provider.Name;
                var lvi = new ListViewItem(name) { Tag = provider };

                lvTasksPriorities.Items.Add(lvi);
            }

            lvProvidersPriorities.Items.Clear();
            foreach (var provider in orderedAlgorithms.Where(x => x.Scope == TaskSchedulerAlgorithmScope.IsolationFamily))
            {
                var name = provider.Name;
                var lvi = new ListViewItem(name) { Tag = provider };

                lvProvidersPriorities.Items.Add(lvi);
            }
        }

        void IConfigurator<SchedulerSection>.Save(SchedulerSection section)
        {
            // Items are read in their current display order, which includes any Up/Down moves.
            var taskIds = lvTasksPriorities.Items.OfType<ListViewItem>()
                .Select(item => new { item, provider = (ITaskSchedulerAlgorithmInfo)item.Tag })
                .Select(e => e.provider.Id);

            var providerIds = lvProvidersPriorities.Items.OfType<ListViewItem>()
                .Select(item => new { item, provider = (ITaskSchedulerAlgorithmInfo)item.Tag })
                .Select(e => e.provider.Id);

            // Task ids come first, then provider ids; algorithms in neither list are not written.
            section.SetAlgorithmsOrder(taskIds.Concat(providerIds).ToArray());
        }
    }
}
