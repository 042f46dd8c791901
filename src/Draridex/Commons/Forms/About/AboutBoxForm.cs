/*
 * Forwards the home-page link click to the form's parameterless OnHomePageRequested and drops the
 * event arguments.
 */
using System.Windows.Forms;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;

namespace Draridex.Commons.Forms.About
{
    partial class AboutBoxForm
    {
        [ExceptionHandled]
        private void OnHomePageRequested(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OnHomePageRequested();
        }
    }
}
