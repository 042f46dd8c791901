/*
 * A two-tab options page edits a ConnectionsSection through the IConfigurator interface. Load
 * pushes the section's proxy preference, proxy rows and acceleration values into the controls. The
 * add and delete handlers change only the list view in between. Save then reads everything back in
 * the same order, proxy tab first and acceleration second.
 */
using Draridex.Commons;
using Draridex.Commons.Configuration;
using Draridex.Commons.Extensions;
using MDownloader.Engine.Configuring;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Html.Downloader.Forms.Options {
    /// <summary>
    /// Settings page for ConnectionsSection. Load copies the section into the controls, and Save
    /// writes them back. Save throws ConfigurationException on invalid input, after it has already
    /// written the parts before the failing check.
    /// </summary>
    public class ConnectionsControl : UserControl, IConfigurator<ConnectionsSection> {
        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region UI controls

        private System.Windows.Forms.TabPage tcProxy;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ListView lvProxies;
        private System.Windows.Forms.ColumnHeader chAddress;
        private System.Windows.Forms.RadioButton rbDirectionOnly;
        private System.Windows.Forms.RadioButton rbProxyOnly;
        private System.Windows.Forms.RadioButton rbProxyAndDirect;
        private CheckBox cbAccelerationEnabled;
        private TextBox tbAccelerationConnections;
        private TextBox tbAccelerationThreshold;

        #endregion

        public ConnectionsControl() {
            InitializeComponent();

            lvProxies.Spring(chAddress);
            // No edit button is wired. The cast gives the null argument a type.
            lvProxies.BindNewEditAndRemove(btnAdd, (Button)null, btnDelete);
        }

        #region Helpers
        /// <summary>
        /// Only address and port are shown as columns. Tag keeps the whole definition, including
        /// the credentials, with the row.
        /// </summary>
        private ListViewItem BuildItem(ConnectionsSection.ProxyDefinition definition) {
            // The two strings fill the Address and Port columns in the order InitializeComponent
            // adds them.
            return new ListViewItem(new[] { definition.Address, definition.Port.ToString() }) {
                Tag = definition
            };
        }
        #endregion

        #region UI events

        /// <summary>
        /// A row is added only when the dialog returns OK. Duplicate address and port pairs are not
        /// rejected.
        /// </summary>
        private void OnAddProxy(object sender, System.EventArgs e) {
            // The using block disposes the dialog on every path, whether it is confirmed or
            // cancelled.
            using (var dialog = new ProxyDefinitionForm()) {
                if (dialog.ShowDialog(this) == DialogResult.OK) {
                    var address = dialog.GetAddress();
                    var port = dialog.GetPort();
                    var username = dialog.GetUsername();
                    var password = dialog.GetPassword();

                    var definition = new ConnectionsSection.ProxyDefinition(address, port, username, password);
                    lvProxies.Items.Add(BuildItem(definition));
                }
            }
        }
        private void OnDeleteProxy(object sender, System.EventArgs e) {
            // Removes every selected row from the list only. The section changes only when Save
            // runs.
            foreach (var item in lvProxies.GetSelectedItems()) {
                item.Remove();
            }
        }

        /// <summary>
        /// The designer starts both boxes disabled. Setting Checked in Load fires this only when
        /// the value changes, which keeps the boxes in step either way.
        /// </summary>
        private void AccelerationEnabledChanged(object sender, System.EventArgs e) {
            // Both boxes follow the single checkbox, so they are either both editable or both
            // read-only.
            tbAccelerationConnections.Enabled = cbAccelerationEnabled.Checked;
            tbAccelerationThreshold.Enabled = cbAccelerationEnabled.Checked;
        }
        #endregion
        #region IConfigurator<ConnectionsSection>
        void IConfigurator<ConnectionsSection>.Load(ConnectionsSection section) {
            #region Proxy
            // There is no default branch, so an unknown value leaves the radio buttons as they
            // were.
            switch (section.ProxyPreferences) {
                case ConnectionsSection.Preferences.DirectlyAndViaProxy: rbProxyAndDirect.Checked = true; break;
                case ConnectionsSection.Preferences.OnlyDirectly: rbDirectionOnly.Checked = true; break;
                case ConnectionsSection.Preferences.OnlyViaProxy: rbProxyOnly.Checked = true; break;
            }

            // The query is deferred, so BuildItem runs only when ToArray enumerates it, which is
            // after the Clear below.
            var items = from proxy in section.GetProxies()
                        select BuildItem(proxy);

            // The list is cleared first so that loading twice does not duplicate rows.
            lvProxies.Items.Clear();
            lvProxies.Items.AddRange(items.ToArray());
            #endregion

            #region Acceleration
            cbAccelerationEnabled.Checked = section.Acceleration.Enabled;

            // The numbers are shown even when acceleration is off, and the boxes then stay
            // disabled.
            tbAccelerationConnections.Text = section.Acceleration.SimultanueousConnection.ToString();
            tbAccelerationThreshold.Text = section.Acceleration.AccelerationThreshold.ToString();
            #endregion
        }

        void IConfigurator<ConnectionsSection>.Save(ConnectionsSection section) {
            #region Proxy
            // All three radio buttons sit in tcProxy, so auto-check keeps at most one of them
            // checked. If none is checked, ProxyPreferences keeps its earlier value.
            if (rbDirectionOnly.Checked) {
                section.ProxyPreferences = ConnectionsSection.Preferences.OnlyDirectly;
            }

            if (rbProxyAndDirect.Checked) {
                section.ProxyPreferences = ConnectionsSection.Preferences.DirectlyAndViaProxy;
            }

            if (rbProxyOnly.Checked) {
                section.ProxyPreferences = ConnectionsSection.Preferences.OnlyViaProxy;
            }

            // The proxy list is stored before the ProxyOnly check. When that check throws, the
            // section already holds the new preference and the new list.
            var proxies =
                from proxy in lvProxies.GetAllValues<ConnectionsSection.ProxyDefinition>()
                select proxy;

            section.SetProxies(proxies.ToArray());

            // The check reads the list back from the section rather than using the local query.
            // For example, OnlyViaProxy with an empty list view throws after both values have been
            // stored.
            if (section.ProxyPreferences == ConnectionsSection.Preferences.OnlyViaProxy && !section.GetProxies().Any()) {
                throw new ConfigurationException("You should provide at least one proxy.");
            }
            #endregion

            #region Acceleration
            // Enabled is written before the range checks. If the connections box holds 5, the
            // section ends up with Enabled true and its old numbers, and the threshold box is
            // never checked.
            section.Acceleration.Enabled = cbAccelerationEnabled.Checked;

            // When acceleration is disabled, the text boxes are neither validated nor saved, and
            // the section keeps its earlier numbers. Both ranges are checked before either value
            // is written. The threshold is in MB according to the label, so 1 to 512 MB is
            // accepted.
            if (section.Acceleration.Enabled) {
                if (!tbAccelerationConnections.IsNumberBetween(2, 4)) {
                    throw new ConfigurationException("Number of simultanueous connections should be between 2 and 4.");
                }
                if (!tbAccelerationThreshold.IsNumberBetween(1, 512)) {
                    throw new ConfigurationException("Acceleration threshould should be between 1 and 512.");
                }
                // GetNumber is reached only after IsNumberBetween has accepted both boxes, so
                // neither value is written unless both pass.
                section.Acceleration.SimultanueousConnection = tbAccelerationConnections.GetNumber();
                section.Acceleration.AccelerationThreshold = tbAccelerationThreshold.GetNumber();
            }
            #endregion
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing) {
            // components is disposed only when disposing is true, meaning a call from Dispose and
            // not from a finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer Help
        /// <summary>
        /// Builds the layout and wires the Click handlers for Add and Delete and the CheckedChanged
        /// handler for the checkbox. The tab control, the port column and both labels are locals,
        /// so later code can reach only the controls that are held in fields. The starting state
        /// has rbDirectionOnly checked, and btnDelete and both text boxes disabled. MaxLength 3
        /// caps each box at three characters, which is enough for the largest accepted value, 512.
        /// </summary>
        private void InitializeComponent() {
            var tabControl = new System.Windows.Forms.TabControl();
            this.tcProxy = new System.Windows.Forms.TabPage();
            this.rbProxyAndDirect = new System.Windows.Forms.RadioButton();
            this.rbProxyOnly = new System.Windows.Forms.RadioButton();
            this.rbDirectionOnly = new System.Windows.Forms.RadioButton();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lvProxies = new System.Windows.Forms.ListView();
            this.chAddress = new System.Windows.Forms.ColumnHeader();
            var chPort = new System.Windows.Forms.ColumnHeader();
            var tcAcceleration = new System.Windows.Forms.TabPage();
            this.cbAccelerationEnabled = new System.Windows.Forms.CheckBox();
            this.tbAccelerationConnections = new System.Windows.Forms.TextBox();
            var lblAccelerationConnections = new System.Windows.Forms.Label();
            this.tbAccelerationThreshold = new System.Windows.Forms.TextBox();
            var lblAccelerationThreshold = new System.Windows.Forms.Label();
            tabControl.SuspendLayout();
            this.tcProxy.SuspendLayout();
            tcAcceleration.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(this.tcProxy);
            tabControl.Controls.Add(tcAcceleration);
            tabControl.Location = new System.Drawing.Point(0, 0);
            tabControl.Name = "tcIssues";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(304, 276);
            tabControl.TabIndex = 0;
            // 
            // tcProxy
            // 
            this.tcProxy.Controls.Add(this.rbProxyAndDirect);
            this.tcProxy.Controls.Add(this.rbProxyOnly);
            this.tcProxy.Controls.Add(this.rbDirectionOnly);
            this.tcProxy.Controls.Add(this.btnDelete);
            this.tcProxy.Controls.Add(this.btnAdd);
            this.tcProxy.Controls.Add(this.lvProxies);
            this.tcProxy.Location = new System.Drawing.Point(4, 22);
            this.tcProxy.Name = "tcProxy";
            this.tcProxy.Padding = new System.Windows.Forms.Padding(3);
            this.tcProxy.Size = new System.Drawing.Size(296, 250);
            this.tcProxy.TabIndex = 1;
            this.tcProxy.Text = "Proxy";
            this.tcProxy.UseVisualStyleBackColor = true;
            // 
            // rbProxyAndDirect
            // 
            this.rbProxyAndDirect.AutoSize = true;
            this.rbProxyAndDirect.Location = new System.Drawing.Point(6, 52);
            this.rbProxyAndDirect.Name = "rbProxyAndDirect";
            this.rbProxyAndDirect.Size = new System.Drawing.Size(262, 17);
            this.rbProxyAndDirect.TabIndex = 8;
            this.rbProxyAndDirect.TabStop = true;
            this.rbProxyAndDirect.Text = "I want to use proxy servers and direct connections";
            this.rbProxyAndDirect.UseVisualStyleBackColor = true;
            // 
            // rbProxyOnly
            // 
            this.rbProxyOnly.AutoSize = true;
            this.rbProxyOnly.Location = new System.Drawing.Point(6, 29);
            this.rbProxyOnly.Name = "rbProxyOnly";
            this.rbProxyOnly.Size = new System.Drawing.Size(173, 17);
            this.rbProxyOnly.TabIndex = 7;
            this.rbProxyOnly.TabStop = true;
            this.rbProxyOnly.Text = "I want to use proxy servers only";
            this.rbProxyOnly.UseVisualStyleBackColor = true;
            // 
            // rbDirectionOnly
            // 
            this.rbDirectionOnly.AutoSize = true;
            this.rbDirectionOnly.Checked = true;
            this.rbDirectionOnly.Location = new System.Drawing.Point(6, 6);
            this.rbDirectionOnly.Name = "rbDirectionOnly";
            this.rbDirectionOnly.Size = new System.Drawing.Size(177, 17);
            this.rbDirectionOnly.TabIndex = 6;
            this.rbDirectionOnly.TabStop = true;
            this.rbDirectionOnly.Text = "I don\'t want to use proxy servers";
            this.rbDirectionOnly.UseVisualStyleBackColor = true;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(240, 104);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(50, 23);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.OnDeleteProxy);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAdd.Location = new System.Drawing.Point(240, 75);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(50, 23);
            this.btnAdd.TabIndex = 4;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.OnAddProxy);
            // 
            // lvProxies
            // 
            this.lvProxies.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right));
            this.lvProxies.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvProxies.Columns.AddRange(new[] {
            this.chAddress,
            chPort});
            this.lvProxies.FullRowSelect = true;
            this.lvProxies.HideSelection = false;
            this.lvProxies.Location = new System.Drawing.Point(6, 75);
            this.lvProxies.Name = "lvProxies";
            this.lvProxies.Size = new System.Drawing.Size(228, 169);
            this.lvProxies.TabIndex = 3;
            this.lvProxies.UseCompatibleStateImageBehavior = false;
            this.lvProxies.View = System.Windows.Forms.View.Details;
            // 
            // chAddress
            // 
            this.chAddress.Text = "Address";
            this.chAddress.Width = 150;
            // 
            // chPort
            // 
            chPort.Text = "Port";
            chPort.TextAlign = HorizontalAlignment.Center;
            chPort.Width = 50;
            // 
            // tcAcceleration
            // 
            tcAcceleration.Controls.Add(this.tbAccelerationThreshold);
            tcAcceleration.Controls.Add(lblAccelerationThreshold);
            tcAcceleration.Controls.Add(this.tbAccelerationConnections);
            tcAcceleration.Controls.Add(lblAccelerationConnections);
            tcAcceleration.Controls.Add(this.cbAccelerationEnabled);
            tcAcceleration.Location = new System.Drawing.Point(4, 22);
            tcAcceleration.Name = "tcAcceleration";
            tcAcceleration.Padding = new System.Windows.Forms.Padding(3);
            tcAcceleration.Size = new System.Drawing.Size(296, 250);
            tcAcceleration.TabIndex = 2;
            tcAcceleration.Text = "Acceleration";
            tcAcceleration.UseVisualStyleBackColor = true;
            // 
            // cbAccelerationEnabled
            // 
            this.cbAccelerationEnabled.AutoSize = true;
            this.cbAccelerationEnabled.Location = new System.Drawing.Point(6, 6);
            this.cbAccelerationEnabled.Name = "cbAccelerationEnabled";
            this.cbAccelerationEnabled.Size = new System.Drawing.Size(164, 17);
            this.cbAccelerationEnabled.TabIndex = 0;
            this.cbAccelerationEnabled.Text = "Enable download accelerator";
            this.cbAccelerationEnabled.UseVisualStyleBackColor = true;
            this.cbAccelerationEnabled.CheckedChanged += new System.EventHandler(this.AccelerationEnabledChanged);
            // 
            // tbAccelerationConnections
            // 
            this.tbAccelerationConnections.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.tbAccelerationConnections.Enabled = false;
            this.tbAccelerationConnections.Location = new System.Drawing.Point(236, 29);
            this.tbAccelerationConnections.MaxLength = 3;
            this.tbAccelerationConnections.Name = "tbAccelerationConnections";
            this.tbAccelerationConnections.Size = new System.Drawing.Size(54, 20);
            this.tbAccelerationConnections.TabIndex = 3;
            this.tbAccelerationConnections.TextAlign = HorizontalAlignment.Right;
            // 
            // lblAccelerationConnections
            // 
            lblAccelerationConnections.AutoSize = true;
            lblAccelerationConnections.Location = new System.Drawing.Point(23, 32);
            lblAccelerationConnections.Name = "lblAccelerationConnections";
            lblAccelerationConnections.Size = new System.Drawing.Size(184, 13);
            lblAccelerationConnections.TabIndex = 2;
            lblAccelerationConnections.Text = "Number of simultaneous connections:";
            // 
            // tbAccelerationThreshold
            // 
            this.tbAccelerationThreshold.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.tbAccelerationThreshold.Enabled = false;
            this.tbAccelerationThreshold.Location = new System.Drawing.Point(236, 55);
            this.tbAccelerationThreshold.MaxLength = 3;
            this.tbAccelerationThreshold.Name = "tbAccelerationThreshold";
            this.tbAccelerationThreshold.Size = new System.Drawing.Size(54, 20);
            this.tbAccelerationThreshold.TabIndex = 5;
            this.tbAccelerationThreshold.TextAlign = HorizontalAlignment.Right;
            // 
            // lblAccelerationThreshold
            // 
            lblAccelerationThreshold.AutoSize = true;
            lblAccelerationThreshold.Location = new System.Drawing.Point(23, 58);
            lblAccelerationThreshold.Name = "lblAccelerationThreshold";
            lblAccelerationThreshold.Size = new System.Drawing.Size(140, 13);
            lblAccelerationThreshold.TabIndex = 4;
            lblAccelerationThreshold.Text = "Acceleration threshold [MB]:";
            // 
            // ConnectionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tabControl);
            this.Name = "ConnectionsControl";
            this.Size = new System.Drawing.Size(304, 276);
            tabControl.ResumeLayout(false);
            this.tcProxy.ResumeLayout(false);
            this.tcProxy.PerformLayout();
            tcAcceleration.ResumeLayout(false);
            tcAcceleration.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
