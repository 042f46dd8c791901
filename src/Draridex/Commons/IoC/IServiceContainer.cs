using System;

namespace Draridex.Commons.IoC {
    /// <summary>
    /// Services resolved by type and components resolved by id.
    /// </summary>
    public interface IServiceContainer : IDisposable {
        void RegisterService<T>(T service);
        void RegisterService<T>(Func<IServiceContainer, T> factory);
        void RegisterComponent(Guid id, Object component);
        T GetService<T>();
        T GetComponent<T>(Guid id);
    }
}
