using System.Drawing;
using System.Windows.Forms;
using Draridex.Commons.Diagnostics;

namespace Draridex.Commons.Forms.About
{
    /// <summary>
    /// Shows the about box of the program the service describes, with the image the subclass
    /// supplies.
    /// </summary>
    public abstract class AboutBoxStarterBase : IStarter
    {
        private readonly IApplicationInfoService service;

        protected AboutBoxStarterBase(IApplicationInfoService service)
        {
            this.service = service;
        }

        protected abstract Image GetImage(int width, int height);

        public bool Open(IWin32Window owner)
        {
            using (AboutBoxForm form = new AboutBoxForm(service, GetImage(AboutBoxForm.ImageSize, AboutBoxForm.ImageSize)))
            {
                return form.ShowDialog(owner) == DialogResult.OK;
            }
        }
    }
}
