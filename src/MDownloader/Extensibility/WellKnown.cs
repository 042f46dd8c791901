/*
 * Declares the module lookup contract and fixed Guids by which the host picks out one particular
 * module and one particular component.
 */
using System;

namespace MDownloader.Extensibility
{
    public interface IModuleService
    {
        Common.IModuleManager[] GetAllModules();

        Common.IModuleManager GetModuleById(Guid moduleId);
    }

    public static class WellKnownModules
    {
        public static readonly Guid LinksAdderGuid = new Guid("{6BFB1890-63BD-4634-9CEA-6E95CB587DDC}");

        public interface ILinksAdder
        {
            void QuickParseAndQueue(string text);
        }
    }

    public static class WellKnownComponents
    {
        /// <summary>
        /// The Guid under which a search component is registered in the container when its module
        /// provides components.
        /// </summary>
        public static readonly Guid SearchForItGuid = new Guid("{F3024849-56F9-4a7e-A8B2-A51B7D94CF2F}");
    }
}
