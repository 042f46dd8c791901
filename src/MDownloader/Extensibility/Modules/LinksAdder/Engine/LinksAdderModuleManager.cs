/*
 * Registers the links adder as a module and exposes the single LinksAdderModule it creates in
 * Initialize to the host, the add-links window and the quick parse interface. GetInstance, Show,
 * Dispose and QuickParseAndQueue all use that field, so Initialize must run before any of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Draridex.Commons.IoC;
using MDownloader.Extensibility.Common;
using MDownloader.Extensibility.Components;
using MDownloader.Extensibility.Core;
using MDownloader.Extensibility.Modules.LinksAdder.Forms;

namespace MDownloader.Extensibility.Modules.LinksAdder.Engine
{
    [Module]
    public sealed class LinksAdderModuleManager : IModuleManager,  IModuleInfo, IDisposable, WellKnownModules.ILinksAdder
    {
        private LinksAdderModule module;

        public LinksAdderModuleManager()
        {

        }

        public IModule GetInstance()
        {
            return this.module;
        }

        public IModuleConfigurator GetConfigurator()
        {
            throw new NotSupportedException();
        }

        public IExtensibilityComponent[] GetComponents()
        {
            throw new NotSupportedException();
        }

        public Image GetIcon(Size size)
        {
            throw new NotSupportedException();
        }

        public ModuleFlags GetFlags()
        {
            return default(ModuleFlags);
        }

        public Form Show(IWin32Window owner)
        {
            // Each call opens a new non-modal window bound to the same shared module instance.
            var window = new AddLinksForm(this.module);
            window.Show(owner);
            return window;
        }

        public void Initialize(IServiceContainer container)
        {
            this.module = new LinksAdderModule();
        }

        public Guid Id
        {
            get
            {
                // The module identity is a fixed GUID, so it stays the same on every run.
                return new Guid("{6BFB1890-63BD-4634-9CEA-6E95CB587DDC}");
            }
        }

        public string Name
        {
            get
            {
                return "Links Adder";
            }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Clears the module's engine context, so any later module call that needs the context
            // fails.
            this.module.ShutDown();
        }

        #endregion

        #region Implementation of ILinksAdder

        void WellKnownModules.ILinksAdder.QuickParseAndQueue(string text)
        {
            // Returns at once, because the module does the parsing and queueing on a thread-pool
            // thread.
            this.module.QuickParseAndQueue(text);
        }

        #endregion
    }
}
