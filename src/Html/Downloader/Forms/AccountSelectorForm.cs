using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms
{
    /// <summary>
    /// Picks upload points: a provider, then one of its accounts not chosen yet. Each choice is
    /// raised at once and the accounts are read again, so a chosen one drops out of the list.
    /// </summary>
    internal sealed class AccountSelectorForm : Form
    {
        /// <summary>
        /// Providers are read once, here; accounts are read again on every provider change and
        /// after every choice.
        /// </summary>
        private readonly IAccountSelectorController controller;
        private readonly ComboBox cbProviders = new ComboBox();
        private readonly ListBox lbAccounts = new ListBox();
        private readonly Button btnChoose = new Button();
        private readonly Button btnClose = new Button();

        public event EventHandler<ObjectEventArgs<UploadPoint>> PointChosen;

        public AccountSelectorForm(IAccountSelectorController controller)
        {
            this.controller = controller;

            Text = "Choose accounts";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(300, 240);

            cbProviders.Name = "cbProviders";
            cbProviders.DropDownStyle = ComboBoxStyle.DropDownList;
            cbProviders.SetBounds(8, 8, 284, 21);
            cbProviders.Items.AddRange(controller.GetAvailableProviders());
            // Hooked before the first provider is selected below, so that selection fills the
            // account list.
            cbProviders.SelectedIndexChanged += (sender, e) => LoadAccounts();

            lbAccounts.Name = "lbAccounts";
            lbAccounts.SetBounds(8, 36, 284, 160);
            // Choose is enabled only while an account is selected.
            lbAccounts.SelectedIndexChanged += (sender, e) => btnChoose.Enabled = lbAccounts.SelectedItem != null;

            btnChoose.Name = "btnChoose";
            btnChoose.Text = "Choose";
            btnChoose.SetBounds(136, 208, 75, 23);
            btnChoose.Enabled = false;
            btnChoose.Click += OnChoose;

            btnClose.Name = "btnClose";
            btnClose.Text = "Close";
            btnClose.SetBounds(217, 208, 75, 23);
            btnClose.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { cbProviders, lbAccounts, btnChoose, btnClose });
            CancelButton = btnClose;

            // With no providers, nothing is selected, the account list stays empty and Choose
            // stays disabled.
            if (cbProviders.Items.Count > 0)
                cbProviders.SelectedIndex = 0;
        }

        private void LoadAccounts()
        {
            // Refilling leaves no account selected, so Choose is disabled until the user picks one
            // again.
            lbAccounts.Items.Clear();
            var provider = cbProviders.SelectedItem as ProviderInfo;
            if (provider != null)
                lbAccounts.Items.AddRange(controller.GetAvailableAccounts(provider));
            btnChoose.Enabled = lbAccounts.SelectedItem != null;
        }

        private void OnChoose(object sender, EventArgs e)
        {
            // The casts hold because Choose is enabled only with an account selected, and accounts
            // are listed only for a ProviderInfo. Every choice gets a new Guid.
            var point = new UploadPoint(Guid.NewGuid(), (ProviderInfo)cbProviders.SelectedItem, (AccountInfo)lbAccounts.SelectedItem);
            if (PointChosen != null)
                PointChosen(this, new ObjectEventArgs<UploadPoint>(point));
            // Read again after the event, so the handler's choice is already taken when the
            // accounts are listed.
            LoadAccounts();
        }
    }
}
