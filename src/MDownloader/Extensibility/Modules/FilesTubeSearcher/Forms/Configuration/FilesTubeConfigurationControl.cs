/*
 * User control that edits a FilesTubeSection: authentication method and key, query result limit
 * and caching. Load copies the section into the radio buttons and text boxes. Save validates the
 * inputs and writes them back, throwing ConfigurationException with a user-facing message on bad
 * input. The change handlers keep the key box enabled only for key authentication and the Verify
 * button enabled only when a key is typed. Verify asks the manager to check the key.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine.Configuration;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms.Configuration
{
    public partial class FilesTubeConfigurationControl : UserControl, IConfigurator<FilesTubeSection>, IExceptionHandler
    {
        /// <summary>
        /// Used only to verify a typed key; settings are not stored through it.
        /// </summary>
        private readonly FilesTubeModuleManager manager;

        public FilesTubeConfigurationControl(FilesTubeModuleManager manager)
        {
            this.manager = manager;
            InitializeComponent();
        }

        private void OnGetKey(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.filestube.com/api.html");
        }

        private void OnAuthenticationKeyChanged(object sender, EventArgs e)
        {
            // Also wired to the key box's EnabledChanged, so switching the authentication radio
            // refreshes the button even when the text has not changed.
            btnAuthenticationVerifyKey.Enabled = rbAuthenticationAccount.Checked && tbAuthenticationKey.Text.Trim().Length > 0;
        }

        private void OnAuthenticationMethodChanged(object sender, EventArgs e)
        {
            if (rbAuthenticationAnoynmous.Checked)
            {
                tbAuthenticationKey.Enabled = false;
            }

            if (rbAuthenticationAccount.Checked)
            {
                tbAuthenticationKey.Enabled = true;
            }
        }

        #region IConfigurator Members

        void IConfigurator<FilesTubeSection>.Load(FilesTubeSection section)
        {
            switch (section.AuthenticationMethod)
            {
                case FilesTubeAuthenticationMethod.Anonymous:
                    rbAuthenticationAnoynmous.Checked = true;
                    break;

                case FilesTubeAuthenticationMethod.PrivateKey:
                    rbAuthenticationAccount.Checked = true;
                    break;
            }
            // Cleared first so that a key from an earlier Load does not remain when the section is
            // anonymous.
            tbAuthenticationKey.ResetText();

            if (section.AuthenticationMethod == FilesTubeAuthenticationMethod.PrivateKey)
            {
                tbAuthenticationKey.Text = section.PrivateAuthenticationKey;
            }
            tbQueryLimit.Text = section.QueryLimit.ToString();
            rbCacheEnabled.Checked = section.CacheSettings.IsEnabled;
            rbCacheDisabled.Checked = !section.CacheSettings.IsEnabled;
        }

        void IConfigurator<FilesTubeSection>.Save(FilesTubeSection section)
        {
            if (rbAuthenticationAnoynmous.Checked)
            {
                section.AuthenticationMethod = FilesTubeAuthenticationMethod.Anonymous;
                section.PrivateAuthenticationKey = string.Empty;
            }

            if (rbAuthenticationAccount.Checked)
            {
                // Whitespace-only keys count as empty, and the stored key is the trimmed text.
                if (tbAuthenticationKey.Text.Trim().Length == 0)
                {
                    throw new ConfigurationException("You must provide key.");
                }

                section.AuthenticationMethod = FilesTubeAuthenticationMethod.PrivateKey;
                section.PrivateAuthenticationKey = tbAuthenticationKey.Text.Trim();
            }

            // The authentication fields are already written at this point, so a rejected limit
            // leaves the section partly updated.
            if (!tbQueryLimit.IsNumberBetween(10, 200))
            {
                throw new ConfigurationException("Query limit should be between 10 and 200.");
            }
            section.QueryLimit = tbQueryLimit.GetNumber();

            // Only the enabled radio is read; the disabled radio is its pair, so an unchecked
            // enabled radio means caching is off.
            section.CacheSettings.IsEnabled = rbCacheEnabled.Checked;
        }

        [ExceptionHandled]
        private void OnVerifyPrivateKey(object sender, EventArgs e)
        {
            // The trimmed text is checked, which is the same value Save would store.
            if (manager.VerifyKey(tbAuthenticationKey.Text.Trim()))
            {
                MessageBox.Show(this, "The key is valid.", FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show(this, "The key is invalid.", FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        #endregion

        #region IExceptionHandler Members

        void IExceptionHandler.Handle(Exception ex)
        {
            // Shows the exception message in an error box titled with the hosting form's caption.
            MessageBox.Show(this, ex.Message, FindForm().Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion   
    }
}
