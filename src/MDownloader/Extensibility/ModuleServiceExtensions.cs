/*
 * Adds filtered views over any IModuleService, each building a fresh array from GetAllModules.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MDownloader.Extensibility.Common;

namespace MDownloader.Extensibility
{
    public static class ModuleServiceExtensions
    {
        /// <summary>
        /// Returns every module except the one whose Id equals WellKnownModules.LinksAdderGuid,
        /// keeping the original order.
        /// </summary>
        public static IModuleManager[] GetCustomModules(this IModuleService service)
        {
            IEnumerable<IModuleManager> list = from module in service.GetAllModules()
                                               where module.Id != WellKnownModules.LinksAdderGuid
                                               select module;

            return list.ToArray();
        }

        /// <summary>
        /// Keeps modules whose flags include Configurable, whatever other bits are set; for
        /// example, flags 5 (Configurable and IconProvider) pass, while 2 does not.
        /// </summary>
        public static IModuleManager[] GetConfigurableModules(this IModuleService service)
        {
            IEnumerable<IModuleManager> list = from module in service.GetAllModules()
                                               where (module.GetFlags() & ModuleFlags.Configurable) == ModuleFlags.Configurable
                                               select module;

            return list.ToArray();
        }
    }
}
