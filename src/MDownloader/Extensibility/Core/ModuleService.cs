/*
 * Discovers module managers in one assembly, wires their components into a service container and
 * keeps them for lookup and disposal. The constructor runs three passes in a fixed order: it
 * creates every marked type, registers the components of component-providing managers, and then
 * initializes every manager. Because of this order, each Initialize call can already reach
 * components from any module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MDownloader.Extensibility.Common;
using Draridex.Commons.IoC;

namespace MDownloader.Extensibility.Core
{
    public sealed class ModuleService : IModuleService, IDisposable
    {
        private readonly List<IModuleManager> modules = new List<IModuleManager>();

        /// <summary>
        /// Only classes carrying ModuleAttribute directly count, since IsDefined is called with
        /// false. Each needs a public parameterless constructor and must implement IModuleManager,
        /// otherwise creation or the cast throws and construction stops.
        /// </summary>
        public ModuleService(Assembly assembly, IServiceContainer container)
        {
            IEnumerable<Type> types = from type in assembly.GetTypes()
                                      where type.IsDefined(typeof(ModuleAttribute), false)
                                      select type;

            foreach (Type type in types)
            {
                modules.Add((IModuleManager)Activator.CreateInstance(type));
            }

            foreach (IModuleManager module in modules)
            {
                // Managers without the ComponentProvider bit are never asked for components.
                if ((module.GetFlags() & ModuleFlags.ComponentProvider) == ModuleFlags.ComponentProvider)
                {
                    foreach (Components.IExtensibilityComponent component in module.GetComponents())
                    {
                        container.RegisterComponent(component.Id, component);
                    }
                }
            }

            foreach (IModuleManager module in modules)
            {
                module.Initialize(container);
            }
        }

        public IModuleManager[] GetAllModules()
        {
            return modules.ToArray();
        }

        public IModuleManager GetModuleById(Guid moduleId)
        {
            // Returns null when no module has the id; if several share it, the first one created
            // wins.
            IEnumerable<IModuleManager> list = from module in modules
                                               where module.Id == moduleId
                                               select module;

            return list.FirstOrDefault();
        }

        /// <summary>
        /// Disposes each manager in creation order.
        /// </summary>
        public void Dispose()
        {
            foreach (IModuleManager module in modules)
            {
                module.Dispose();
            }
        }
    }
}
