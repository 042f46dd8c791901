/*
 * Ties the feedback form's controls to its report flow. OnStart shows the progress message and
 * disables Close and Submit, and OnComplete re-enables both. The asynchronous OnReport sends
 * feedback and then closes the form. Handle shows exceptions in a box captioned with the form's
 * title.
 */
using System;
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Aspects.WinForms.Asynchronousity;
using Draridex.Commons.Aspects;
using Draridex.Commons.Diagnostics;

namespace Draridex.Commons.Forms.Feedback
{
    partial class FeedbackForm
    {
        /// <summary>
        /// Applies to OnComplete below, because the region directive between them does not change
        /// what the attribute targets.
        /// </summary>
        [Synchronized]
        #region IAsynchronous Members

		void IAsynchronous.OnComplete()
		{
			cbClose.Enabled = true;
			btnSubmit.Enabled = true;
		}

		[Synchronized]
		void IAsynchronous.OnStart(string message)
		{
			lblProgress.Text = message;
			cbClose.Enabled = false;
			btnSubmit.Enabled = false;
		}

		[Synchronized]
		void IExceptionHandler.Handle(Exception ex)
		{
			MessageBox.Show(this, ex.Message, Text);
		}

        #endregion

        [Synchronized]
        private void OnReportCompleted()
        {
            Close();
        }

        [ExceptionHandled]
        private void OnCategoryChanged(object sender, EventArgs e)
        {
            ActivateCategoryByIndex(cbCategory.SelectedIndex);
        }

        [Asynchronous, ExceptionHandled]
        private void OnReport(Draridex.Commons.Diagnostics.Feedback feedback)
        {
            service.Report(feedback);
            // Reached only if Report returns without throwing, so a failed submission leaves the
            // form open.
            OnReportCompleted();
        }

        [ExceptionHandled]
        private void OnReport(object sender, EventArgs e)
        {
            Report(category.CreateFeedback());
        }
    }
}
