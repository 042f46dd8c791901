/*
 * Declares the contracts between the host and its modules. A module manager describes a module
 * (id, name, icon, flags, components, configurator, form) and hands out an IModule. The host
 * passes an engine context to Start, and the module uses it to create browsers, classify and
 * analyze addresses and queue resources.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Html.Engine.Browsing;
using Draridex.Commons.Forms.Options;
using Draridex.Commons.IoC;
using MDownloader.Engine.Common;
using MDownloader.Extensibility.Components;

namespace MDownloader.Extensibility.Common
{
    public interface IEngineContext
    {
        IBrowser CreateBrowser(TimeSpan? timeout = null);
        ProviderInfo[] GetAvailableProviders();
        ProviderInfo Classify(Uri location);
        Resource Analyze(Engine.Common.ProviderInfo provider, Uri location);
        void Queue(ResourceQueueSpecification specification, Resource[] resources);
    }

    public interface IModuleInfo
    {
        Guid Id { get; }

        string Name { get; }
    }

    public interface IModule
    {
        void Start(IEngineContext context);

        void ShutDown();
    }

    public interface IModuleConfigurator
    {
        SectionDescription GetSectionDescriptor();
    }

    /// <summary>
    /// ModuleService disposes these managers, and it calls Initialize only after every manager's
    /// components have been registered in the container.
    /// </summary>
    public interface IModuleManager : IModuleInfo, IDisposable
    {
        IModule GetInstance();
        IModuleConfigurator GetConfigurator();
        IExtensibilityComponent[] GetComponents();
        Image GetIcon(Size size);
        ModuleFlags GetFlags();
        Form Show(IWin32Window owner);
        void Initialize(IServiceContainer container);
    }

    /// <summary>
    /// Bits are tested with bitwise AND, so values combine; for example, 3 means Configurable and
    /// ComponentProvider.
    /// </summary>
    [Flags]
    public enum ModuleFlags
    {
        None = 0,
        Configurable = 1,
        ComponentProvider = 2,
        IconProvider = 4
    }
}
