/*
 * Holds ready services keyed by type, factories for lazily built services, and components keyed by
 * Guid. Each registration is stored under the registered type plus every interface it implements
 * outside the System namespaces, so it resolves through any of them. Registering a second value
 * under a key already present makes Dictionary.Add throw. Dispose reaches only instances held in
 * services, which includes factory results only after they have been resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Draridex.Commons.IoC.Impl {
    public sealed class ServiceContainer : IServiceContainer {
        /// <summary>
        /// Keeps an interface only when its namespace does not start with "System", so a type
        /// implementing IDisposable and its own IFoo is keyed by itself and IFoo alone.
        /// </summary>
        private static TypeFilter NonSystemFilter = (x, y) => !x.Namespace.StartsWith("System");
        
        private readonly Dictionary<Type, Object> services = new Dictionary<Type, Object>();
        private readonly Dictionary<Type, Delegate> factories = new Dictionary<Type, Delegate>();
        private readonly Dictionary<Guid, Object> components = new Dictionary<Guid, Object>();
        public void RegisterService<T>(T service) {
            foreach(Type type in GetAllCustomInterfaces(typeof(T))) {
                services.Add(type, service);
            }
        }
        public void RegisterService<T>(Func<IServiceContainer, T> factory) {
            foreach (Type type in GetAllCustomInterfaces(typeof(T))) {
                factories.Add(type, factory);
            }
        }
        public void RegisterComponent(Guid id, Object component) {
            components.Add(id, component);
        }
        /// <summary>
        /// Lazy path. The factory registered for T runs once, and a missing factory throws
        /// KeyNotFoundException. Its result is cached under every key the factory was registered
        /// under, so resolving it through another of them finds the same instance.
        /// </summary>
        public T GetService<T>() {
            if (!services.ContainsKey(typeof(T))) {
                Delegate factory = factories[typeof(T)];
                Object service = factory.DynamicInvoke(this);
                // Generic argument 1 of Func<IServiceContainer, T> is the T the factory was
                // registered with, so the keys match those RegisterService used.
                foreach(Type type in GetAllCustomInterfaces(factory.GetType().GetGenericArguments()[1])) {
                    services.Add(type, service);                    
                }
            }
            return (T) services[typeof(T)];
        }
        public T GetComponent<T>(Guid id) {
            return components.ContainsKey(id) ? (T) components[id] : default(T);
        }
        public void Dispose() {
            foreach(IDisposable service in services.Values.OfType<IDisposable>()) {
                service.Dispose();
            }
        }
        private Type[] GetAllCustomInterfaces(Type type) {
            List<Type> list = new List<Type>();
            list.Add(type);
            foreach(Type interfaceType in type.FindInterfaces(NonSystemFilter, null)) {
                list.Add(interfaceType);
            }
            return list.ToArray();
        }
    }
}
