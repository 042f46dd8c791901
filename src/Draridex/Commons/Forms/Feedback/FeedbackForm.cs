using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.Asynchronousity;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Diagnostics;

namespace Draridex.Commons.Forms.Feedback
{
    /// <summary>
    /// Main part of the feedback form: a category, a choice within it when it has any, and the
    /// text the user writes. Submit reports it in the background and closes the form.
    /// </summary>
    internal partial class FeedbackForm : Form, IAsynchronous, IExceptionHandler
    {
        private readonly FeedbackDescription description;
        private readonly IFeedbackService service;
        private Category category;

        private ComboBox cbCategory;
        private ComboBox cbChoice;
        private TextBox tbContent;
        private Label lblProgress;
        private Button btnSubmit;
        private Button cbClose;

        public FeedbackForm(FeedbackDescription description, IFeedbackService service)
        {
            this.description = description;
            this.service = service;
            InitializeComponent();

            cbCategory.Items.AddRange(description.GetCategoryNames());
            // Selecting the first category activates it through OnCategoryChanged.
            if (cbCategory.Items.Count > 0)
            {
                cbCategory.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Replaces the active category and refills the choices. A category without choices leaves
        /// the choice box disabled, which CreateFeedback reads as having no choice.
        /// </summary>
        private void ActivateCategoryByIndex(int index)
        {
            string[] choices = description.GetChoices(index);

            // The index is taken in the order of GetCategoryNames, the same order that filled
            // cbCategory.
            category = new Category(description.GetCategoryNames()[index], this);
            cbChoice.Items.Clear();
            cbChoice.Items.AddRange(choices);
            cbChoice.Enabled = choices.Length > 0;
            if (cbChoice.Enabled)
            {
                // Preselects the first choice so an enabled box never has empty Text.
                cbChoice.SelectedIndex = 0;
            }
        }

        private void Report(Draridex.Commons.Diagnostics.Feedback feedback)
        {
            OnReport(feedback);
        }

        void IAsynchronous.OnTick(Thread thread)
        {
        }

        /// <summary>
        /// The active category; it builds the feedback from what the form holds when Submit is
        /// clicked.
        /// </summary>
        private sealed class Category
        {
            private readonly string name;
            private readonly FeedbackForm form;

            public Category(string name, FeedbackForm form)
            {
                this.name = name;
                this.form = form;
            }

            /// <summary>
            /// The chosen item, e.g. the hosting a bug concerns, heads the content.
            /// </summary>
            public Draridex.Commons.Diagnostics.Feedback CreateFeedback()
            {
                var feedback = new Draridex.Commons.Diagnostics.Feedback(new FeedbackCategory(name));
                // Enabled is what marks a category with choices. For example, choice "X" and text
                // "Y" give "X", a newline, then "Y"; a disabled box gives just "Y".
                feedback.Content = form.cbChoice.Enabled
                    ? form.cbChoice.Text + Environment.NewLine + form.tbContent.Text
                    : form.tbContent.Text;
                return feedback;
            }
        }

        private void InitializeComponent()
        {
            this.cbCategory = new ComboBox();
            this.cbChoice = new ComboBox();
            this.tbContent = new TextBox();
            this.lblProgress = new Label();
            this.btnSubmit = new Button();
            this.cbClose = new Button();
            this.SuspendLayout();
            // 
            // cbCategory
            // 
            this.cbCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCategory.Location = new Point(7, 7);
            this.cbCategory.Name = "cbCategory";
            this.cbCategory.Size = new Size(150, 21);
            this.cbCategory.SelectedIndexChanged += new EventHandler(this.OnCategoryChanged);
            // 
            // cbChoice
            // 
            this.cbChoice.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbChoice.Location = new Point(163, 7);
            this.cbChoice.Name = "cbChoice";
            this.cbChoice.Size = new Size(200, 21);
            // 
            // tbContent
            // 
            this.tbContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbContent.Location = new Point(7, 34);
            this.tbContent.Multiline = true;
            this.tbContent.Name = "tbContent";
            this.tbContent.ScrollBars = ScrollBars.Vertical;
            this.tbContent.Size = new Size(356, 180);
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblProgress.Location = new Point(7, 225);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new Size(190, 18);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSubmit.Location = new Point(207, 220);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new Size(75, 23);
            this.btnSubmit.Text = "Submit";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new EventHandler(this.OnReport);
            // 
            // cbClose
            // 
            this.cbClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cbClose.DialogResult = DialogResult.Cancel;
            this.cbClose.Location = new Point(288, 220);
            this.cbClose.Name = "cbClose";
            this.cbClose.Size = new Size(75, 23);
            this.cbClose.Text = "Close";
            this.cbClose.UseVisualStyleBackColor = true;
            // 
            // FeedbackForm
            // 
            this.CancelButton = this.cbClose;
            this.ClientSize = new Size(370, 250);
            this.Controls.Add(this.cbCategory);
            this.Controls.Add(this.cbChoice);
            this.Controls.Add(this.tbContent);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.cbClose);
            this.MinimizeBox = false;
            this.Name = "FeedbackForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Feedback";
            this.ResumeLayout(false);
        }
    }
}
