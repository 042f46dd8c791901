using System;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;
using MDownloader.Engine.Configuring;
using MDownloader.Hostings.Common;

namespace Html.Downloader.Forms.Options
{
    /// <summary>
    /// The order in which providers are preferred, and whether that order is used at all.
    /// </summary>
    public sealed class ProvidersControl : UserControl, IConfigurator<ProvidersSection>
    {
        private readonly IHostingInfo[] providers;
        private readonly CheckBox cbPriorityEnabled = new CheckBox();
        private readonly ListView lvProviders = new ListView();
        private readonly Button btnUp = new Button();
        private readonly Button btnDown = new Button();

        public ProvidersControl(IHostingInfo[] providers)
        {
            this.providers = providers;

            cbPriorityEnabled.Name = "cbPriorityEnabled";
            cbPriorityEnabled.Text = "Prefer providers in this order";
            cbPriorityEnabled.SetBounds(8, 8, 300, 20);
            // The order can be edited only while it is used.
            cbPriorityEnabled.CheckedChanged += (sender, e) => lvProviders.Enabled = cbPriorityEnabled.Checked;

            lvProviders.Name = "lvProviders";
            lvProviders.View = View.List;
            lvProviders.MultiSelect = false;
            lvProviders.HideSelection = false;
            // Disabled until Load sets it from the section.
            lvProviders.Enabled = false;
            lvProviders.SetBounds(8, 34, 220, 150);

            btnUp.Name = "btnUp";
            btnUp.Text = "Up";
            btnUp.SetBounds(236, 34, 75, 23);
            btnDown.Name = "btnDown";
            btnDown.Text = "Down";
            btnDown.SetBounds(236, 63, 75, 23);

            Controls.AddRange(new Control[] { cbPriorityEnabled, lvProviders, btnUp, btnDown });
            lvProviders.BindUpAndDown(btnUp, btnDown);
        }

        void IConfigurator<ProvidersSection>.Load(ProvidersSection section)
        {
            lvProviders.Items.Clear();
            // Every known provider is listed once, in the order the section's priority gives their
            // ids.
            foreach (var provider in providers.OrderBy(x => x.Id, section.GetProvidersPriority()))
                lvProviders.Items.Add(new ListViewItem(provider.Name) { Tag = provider });
            cbPriorityEnabled.Checked = section.IsProvidersPriorityEnabled();
            // Set directly because CheckedChanged is raised only when the value changes.
            lvProviders.Enabled = cbPriorityEnabled.Checked;
        }

        void IConfigurator<ProvidersSection>.Save(ProvidersSection section)
        {
            // The order is saved as ids from top to bottom, only while checked. Otherwise the
            // stored priority is turned off and the order shown is not kept.
            if (cbPriorityEnabled.Checked)
                section.SetProvidersPriority(lvProviders.GetAllValues<IHostingInfo>().Select(x => x.Id).ToArray());
            else
                section.DisableProvidersPriority();
        }
    }
}
