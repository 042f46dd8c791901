using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Draridex.Commons.Logging;

namespace Draridex.Commons.Forms.Logging
{
	/// <summary>
	/// Shows one log entry in full: date, source, level, thread, content and attachment names.
	/// </summary>
	internal sealed class LogDetailsForm : Form
	{
		private Label lblDate;
		private Label lblSource;
		private Label lblLevel;
		private Label lblThread;
		private Label lblAttachments;
		private TextBox tbContent;
		private Button btnClose;

		public LogDetailsForm(LogEntry entry)
		{
			InitializeComponent();

			// Date and thread are formatted in the current culture.
			lblDate.Text = entry.Date.ToString();
			lblSource.Text = entry.Source.Name;
			lblLevel.Text = entry.Level.Name;
			lblThread.Text = entry.Thread.ToString();
			// Attachment names are joined with ", ", so an entry without attachments shows an
			// empty label.
			lblAttachments.Text = string.Join(", ", entry.GetAttachments().Select(x => x.Name).ToArray());
			tbContent.Text = entry.Content;
		}

		/// <summary>
		/// Adds a caption at x 7 and its value label at x 90 on the same row, and returns the value
		/// label. Callers space rows 20 pixels apart.
		/// </summary>
		private Label AddRow(string caption, int top)
		{
			Controls.Add(new Label { Text = caption, Location = new Point(7, top), Size = new Size(80, 18) });
			var value = new Label { Location = new Point(90, top), Size = new Size(380, 18), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
			Controls.Add(value);
			return value;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.lblDate = AddRow("Date:", 7);
			this.lblDate.Name = "lblDate";
			this.lblSource = AddRow("Source:", 27);
			this.lblSource.Name = "lblSource";
			this.lblLevel = AddRow("Level:", 47);
			this.lblLevel.Name = "lblLevel";
			this.lblThread = AddRow("Thread:", 67);
			this.lblThread.Name = "lblThread";
			this.lblAttachments = AddRow("Attachments:", 87);
			this.lblAttachments.Name = "lblAttachments";
			this.tbContent = new TextBox();
			this.tbContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbContent.Location = new Point(7, 110);
			this.tbContent.Multiline = true;
			this.tbContent.Name = "tbContent";
			this.tbContent.ReadOnly = true;
			this.tbContent.ScrollBars = ScrollBars.Both;
			this.tbContent.Size = new Size(463, 190);
			this.tbContent.WordWrap = false;
			this.btnClose = new Button();
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(395, 307);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.AcceptButton = this.btnClose;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(477, 337);
			this.Controls.Add(this.tbContent);
			this.Controls.Add(this.btnClose);
			this.MinimizeBox = false;
			this.Name = "LogDetailsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Log entry";
			this.ResumeLayout(false);
		}
	}
}
