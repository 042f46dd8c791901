using System;
using System.Windows.Forms;
using MDownloader.Extensibility.Components;
using MDownloader.Extensibility.Modules.FilesTubeSearcher.Forms;

namespace MDownloader.Extensibility.Modules.FilesTubeSearcher.Engine
{
    /// <summary>
    /// Opens the search window on a text; the module is fetched on each call, since components
    /// are handed out before the manager is initialized.
    /// </summary>
    internal sealed class SearchForItComponent : ISearchForItComponent
    {
        private readonly FilesTubeModuleManager manager;

        public SearchForItComponent(FilesTubeModuleManager manager)
        {
            this.manager = manager;
        }

        public Guid Id
        {
            get
            {
                return WellKnownComponents.SearchForItGuid;
            }
        }

        public void SearchForIt(IWin32Window owner, string text)
        {
            FilesTubeForm form = new FilesTubeForm((FilesTubeModule) manager.GetInstance(), text);
            form.Show(owner);
        }
    }
}
