/*
 * Collects a proxy address, port and optional credentials in a modal dialog. A caller may prefill
 * the text boxes with Initialize and then show the form. The OK button runs OnCommit, which checks
 * the inputs and copies trimmed values into private fields only when every check passes. The
 * getters read those fields, not the live text boxes.
 */
using System;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Options {
    public class ProxyDefinitionForm : Form {
        /// <summary>
        /// Only OnCommit sets these; they stay null until a commit succeeds, because Initialize
        /// writes only the text boxes.
        /// </summary>
        private string address;
        private ushort port;
        private string username;
        private string password;

        private System.ComponentModel.IContainer components;

        #region UI controls

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox tbAddress;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.TextBox tbUsername;

        #endregion

        public ProxyDefinitionForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Address and username must be non-null here, since Trim is called on them.
        /// </summary>
        public void Initialize(string address, ushort port, string username, string password) {
            this.tbAddress.Text = address.Trim();
            this.tbPort.Text = port.ToString();
            this.tbUsername.Text = username.Trim();
            this.tbPassword.Text = password;
        }

        #region Getters
        public string GetAddress() {
            return this.address;
        }
        public int GetPort() {
            return this.port;
        }
        public string GetUsername() {
            return this.username;
        }
        public string GetPassword() {
            return this.password;
        }
        #endregion

        #region UI events

        private void OnCommit(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(tbAddress.Text.Trim())) {
                ShowMessage("Proxy address should be specified.");
                return;
            }
            // The out argument writes the port field even when validation stops here; "70000"
            // fails to parse and "0" parses but is refused, so only 1 to 65535 passes.
            if (!ushort.TryParse(tbPort.Text.Trim(), out this.port) || port == 0) {
                ShowMessage("Proxy port should be between 1 and 65535.");
                return;
            }
            var hasUsername = !string.IsNullOrEmpty(tbUsername.Text.Trim());
            var hasPassword = !string.IsNullOrEmpty(tbPassword.Text.Trim());

            // A username without a password, or the reverse, is refused; whitespace-only input
            // counts as empty because both are trimmed first.
            if (hasUsername != hasPassword) {
                ShowMessage("Both username and passoword should be set or neither of them.");
                return;
            }

            this.address = tbAddress.Text.Trim();
            this.username = tbUsername.Text.Trim();
            this.password = tbPassword.Text.Trim();
            // Setting DialogResult closes the modal form; the OK button has no DialogResult of its
            // own, so a failed check leaves the dialog open.
            this.DialogResult = DialogResult.OK;
        }

        private void ShowMessage(string message) {
            MessageBox.Show(this, message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            var btnCancel = new System.Windows.Forms.Button();
            var lblAddress = new System.Windows.Forms.Label();
            var lblPort = new System.Windows.Forms.Label();
            var pnlMain = new System.Windows.Forms.Panel();
            var lblPassword = new System.Windows.Forms.Label();
            var lblUsername = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tbUsername = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.tbAddress = new System.Windows.Forms.TextBox();
            pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(144, 90);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 9;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblAddress
            // 
            lblAddress.AutoSize = true;
            lblAddress.Location = new System.Drawing.Point(7, 9);
            lblAddress.Name = "lblAddress";
            lblAddress.Size = new System.Drawing.Size(48, 13);
            lblAddress.TabIndex = 0;
            lblAddress.Text = "Address:";
            // 
            // lblPort
            // 
            lblPort.AutoSize = true;
            lblPort.Location = new System.Drawing.Point(113, 9);
            lblPort.Name = "lblPort";
            lblPort.Size = new System.Drawing.Size(29, 13);
            lblPort.TabIndex = 2;
            lblPort.Text = "Port:";
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(lblPassword);
            pnlMain.Controls.Add(lblUsername);
            pnlMain.Controls.Add(this.tbPassword);
            pnlMain.Controls.Add(this.tbUsername);
            pnlMain.Controls.Add(lblAddress);
            pnlMain.Controls.Add(lblPort);
            pnlMain.Controls.Add(this.btnOK);
            pnlMain.Controls.Add(btnCancel);
            pnlMain.Controls.Add(this.tbPort);
            pnlMain.Controls.Add(this.tbAddress);
            pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlMain.Location = new System.Drawing.Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Padding = new System.Windows.Forms.Padding(4);
            pnlMain.Size = new System.Drawing.Size(226, 120);
            pnlMain.TabIndex = 0;
            // 
            // lblPassword
            // 
            lblPassword.AutoSize = true;
            lblPassword.Location = new System.Drawing.Point(113, 48);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new System.Drawing.Size(56, 13);
            lblPassword.TabIndex = 6;
            lblPassword.Text = "Password:";
            // 
            // lblUsername
            // 
            lblUsername.AutoSize = true;
            lblUsername.Location = new System.Drawing.Point(7, 48);
            lblUsername.Name = "lblUsername";
            lblUsername.Size = new System.Drawing.Size(58, 13);
            lblUsername.TabIndex = 4;
            lblUsername.Text = "Username:";
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(116, 64);
            this.tbPassword.MaxLength = 32;
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(103, 20);
            this.tbPassword.TabIndex = 7;
            // 
            // tbUsername
            // 
            this.tbUsername.Location = new System.Drawing.Point(10, 64);
            this.tbUsername.MaxLength = 32;
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new System.Drawing.Size(100, 20);
            this.tbUsername.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(63, 90);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnCommit);
            // 
            // tbPort
            // 
            this.tbPort.Location = new System.Drawing.Point(116, 25);
            this.tbPort.MaxLength = 5;
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(59, 20);
            this.tbPort.TabIndex = 3;
            // 
            // tbAddress
            // 
            this.tbAddress.Location = new System.Drawing.Point(10, 25);
            this.tbAddress.MaxLength = 32;
            this.tbAddress.Name = "tbAddress";
            this.tbAddress.Size = new System.Drawing.Size(100, 20);
            this.tbAddress.TabIndex = 1;
            // 
            // ProxyDefinitionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(226, 120);
            this.ControlBox = false;
            this.Controls.Add(pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxyDefinitionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add/Edit proxy";
            pnlMain.ResumeLayout(false);
            pnlMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
