/*
 * Shows a GeneralSection as checkboxes and a folder text box on a settings page: Load copies the
 * section's values into the controls, and Save writes them back. The destination folder is only
 * kept while its checkbox is checked. Unchecking disables the text box and browse button and
 * clears the text. The default folder read in Load is where the browse dialog starts when no
 * folder is chosen, so Load should run before the user browses.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MDownloader.Engine.Configuring;
using Draridex.Commons.Configuration;

namespace Html.Downloader.Forms.Options
{
    public partial class GeneralControl : UserControl, IConfigurator<GeneralSection>
    {
        /// <summary>
        /// Set only in Load and null before it; the browse dialog starts here when the text box is
        /// empty.
        /// </summary>
        private string defaultDownloadLocation;

        public GeneralControl()
        {
            InitializeComponent();
        }

        private void OnDestinationPlaceBrowse(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = "Select folder where your downloaded files should be saved.";
                dialog.ShowNewFolderButton = true;
                dialog.SelectedPath = tbNewDownloadedFiles.Text;

                // The read-only text box is empty when no folder has been chosen, so the dialog
                // falls back to the section's default folder.
                if (string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    dialog.SelectedPath = defaultDownloadLocation;
                }

                // Cancelling the dialog leaves the current text unchanged.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    tbNewDownloadedFiles.Text = dialog.SelectedPath;
                }
            }
        }

        private void OnDestinationFolderAvailabilityChanged(object sender, EventArgs e)
        {
            tbNewDownloadedFiles.Enabled = cbPutNewDownloadedFiles.Checked;
            btnBrowseForNewDownloadedFiles.Enabled = cbPutNewDownloadedFiles.Checked;

            // Clearing here means re-checking starts from an empty box, so the next browse opens
            // at the default folder.
            if (!cbPutNewDownloadedFiles.Checked)
            {
                tbNewDownloadedFiles.ResetText();
            }
        }

        void IConfigurator<GeneralSection>.Load(GeneralSection section)
        {
            // Assigning Checked raises CheckedChanged when the value changes, which enables or
            // disables the text box and browse button to match.
            if (section.IsDestinationFolderDefined())
            {
                cbPutNewDownloadedFiles.Checked = true;
                tbNewDownloadedFiles.Text = section.GetDefinedDestinationFolder();
            }
            else
            {
                cbPutNewDownloadedFiles.Checked = false;
                tbNewDownloadedFiles.ResetText();
            }

            defaultDownloadLocation = section.GetDefaultDestinationFolder();
            cbResumeDownloadingAtStartup.Checked = section.ResumeDownloadingAtStartup;
            cbStartDownloadingAdded.Checked = section.StartDownloadingAddedItem;
            cbBeepOnCaptcha.Checked = section.BeepOnCaptcha;
            cbAppearanceColouring.Checked = section.Colouring;
        }

        void IConfigurator<GeneralSection>.Save(GeneralSection section)
        {
            // An unchecked box resets the stored folder instead of saving the cleared text.
            if (cbPutNewDownloadedFiles.Checked)
            {
                section.SetDestinationFolder(tbNewDownloadedFiles.Text);
            }
            else
            {
                section.ResetDestinationFolder();
            }

            section.ResumeDownloadingAtStartup = cbResumeDownloadingAtStartup.Checked;
            section.StartDownloadingAddedItem = cbStartDownloadingAdded.Checked;
            section.BeepOnCaptcha = cbBeepOnCaptcha.Checked;
            section.Colouring = cbAppearanceColouring.Checked;
        }
    }
}
