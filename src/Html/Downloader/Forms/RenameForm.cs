using System;
using System.Drawing;
using System.Windows.Forms;

namespace Html.Downloader.Forms
{
    /// <summary>
    /// Asks for a new name of a download; OK is enabled only while the name is not blank.
    /// </summary>
    public sealed class RenameForm : Form
    {
        private readonly TextBox tbName = new TextBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public RenameForm(string currentName)
        {
            Text = "Rename";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(360, 72);

            tbName.Name = "tbName";
            tbName.SetBounds(8, 10, 344, 20);
            tbName.Text = currentName;
            // A name of spaces only counts as blank.
            tbName.TextChanged += (sender, e) => btnOK.Enabled = tbName.Text.Trim().Length > 0;

            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.SetBounds(196, 40, 75, 23);
            btnOK.DialogResult = DialogResult.OK;
            // Set here as well, since the text was assigned before the handler was attached.
            btnOK.Enabled = tbName.Text.Trim().Length > 0;

            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.SetBounds(277, 40, 75, 23);
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { tbName, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public string GetName()
        {
            // Trimmed, so spaces around the name in the box never reach the caller.
            return tbName.Text.Trim();
        }
    }
}
