/*
 * Components are identified by Guid, and ModuleService registers them in the service container
 * under this Id.
 */
using System;
using System.Windows.Forms;

namespace MDownloader.Extensibility.Components
{
    public interface IExtensibilityComponent
    {
        Guid Id { get; }
    }

    public interface ISearchForItComponent : IExtensibilityComponent
    {
        void SearchForIt(IWin32Window owner, string text);
    }
}
