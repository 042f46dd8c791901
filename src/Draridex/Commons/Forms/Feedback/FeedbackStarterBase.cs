using System.Windows.Forms;
using Draridex.Commons.Diagnostics;

namespace Draridex.Commons.Forms.Feedback
{
    /// <summary>
    /// Shows the feedback form with the categories the subclass describes and reports through
    /// the service.
    /// </summary>
    public abstract class FeedbackStarterBase : IStarter
    {
        private readonly IFeedbackService service;

        protected FeedbackStarterBase(IFeedbackService service)
        {
            this.service = service;
        }

        protected abstract FeedbackDescription BuildDescription();

        public bool Open(IWin32Window owner)
        {
            using (FeedbackForm form = new FeedbackForm(BuildDescription(), service))
            {
                return form.ShowDialog(owner) == DialogResult.OK;
            }
        }
    }
}
