// Stands in for System.Windows.Forms.Integration.ElementHost (WindowsFormsIntegration, the WPF
// interop that Mono lacks). A plain WinForms control whose Child is a WinForms Control, docked to
// fill it. The program must not reference the real WindowsFormsIntegration assembly, so that this
// type is the one found.
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        private Control child;

        public Control Child
        {
            get
            {
                return child;
            }
            set
            {
                if (child != null)
                {
                    Controls.Remove(child);
                }
                child = value;
                if (child != null)
                {
                    child.Dock = DockStyle.Fill;
                    Controls.Add(child);
                }
            }
        }
    }
}
