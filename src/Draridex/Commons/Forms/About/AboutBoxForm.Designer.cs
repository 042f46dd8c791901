using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Diagnostics;

namespace Draridex.Commons.Forms.About
{
    /// <summary>
    /// Main part of the about box: the program's image, name, version and homepage link.
    /// </summary>
    internal partial class AboutBoxForm : Form, IExceptionHandler
    {
        internal const int ImageSize = 48;

        private readonly IApplicationInfoService service;

        private PictureBox pbImage;
        private Label lblName;
        private Label lblVersion;
        private LinkLabel llHomepage;
        private Button btnOK;

        public AboutBoxForm(IApplicationInfoService service, Image image)
        {
            this.service = service;
            InitializeComponent();

            pbImage.Image = image;
            lblName.Text = service.GetName();
            lblVersion.Text = "Version " + service.GetVersion();
            llHomepage.Text = service.GetHomepageLink();
            Text = "About " + service.GetName();
        }

        /// <summary>
        /// Hands the link to the desktop's browser.
        /// </summary>
        private void OnHomePageRequested()
        {
            Process.Start(service.GetHomepageLink());
        }

        void IExceptionHandler.Handle(Exception ex)
        {
            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void InitializeComponent()
        {
            this.pbImage = new PictureBox();
            this.lblName = new Label();
            this.lblVersion = new Label();
            this.llHomepage = new LinkLabel();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // pbImage
            // 
            this.pbImage.Location = new Point(12, 12);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new Size(ImageSize, ImageSize);
            this.pbImage.SizeMode = PictureBoxSizeMode.CenterImage;
            // 
            // lblName
            // 
            this.lblName.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold);
            this.lblName.Location = new Point(72, 12);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(240, 22);
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new Point(72, 38);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(240, 18);
            // 
            // llHomepage
            // 
            this.llHomepage.Location = new Point(72, 60);
            this.llHomepage.Name = "llHomepage";
            this.llHomepage.Size = new Size(240, 18);
            this.llHomepage.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnHomePageRequested);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(237, 88);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // AboutBoxForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(324, 123);
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.llHomepage);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBoxForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
