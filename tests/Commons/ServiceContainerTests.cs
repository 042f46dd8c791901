using System;
using Draridex.Commons.IoC;
using Draridex.Commons.IoC.Impl;
using Xunit;

namespace Tests.Commons
{
    public class ServiceContainerTests
    {
        public interface IFirst { }
        public interface ISecond { }
        public sealed class Both : IFirst, ISecond { }

        [Fact]
        public void InstanceIsFoundUnderItsInterfacesAndFactoryRunsOnce()
        {
            var container = new ServiceContainer();
            var both = new Both();
            // Registering an instance makes it available under every interface it implements.
            container.RegisterService(both);
            Assert.Same(both, container.GetService<IFirst>());
            Assert.Same(both, container.GetService<ISecond>());
            // An interface that already has a service cannot be registered again.
            Assert.Throws<ArgumentException>(() => container.RegisterService<IFirst>(new Both()));

            var lazy = new ServiceContainer();
            var runs = 0;
            // The factory runs on first request only; the concrete type and both interfaces share
            // that one result.
            lazy.RegisterService<Both>(c => { runs++; return new Both(); });
            Assert.Same(lazy.GetService<IFirst>(), lazy.GetService<Both>());
            Assert.Same(lazy.GetService<Both>(), lazy.GetService<ISecond>());
            Assert.Equal(1, runs);
        }

        [Fact]
        public void ComponentsByIdAndMissingService()
        {
            IServiceContainer container = new ServiceContainer();
            var id = Guid.NewGuid();
            container.RegisterComponent(id, "component");
            Assert.Equal("component", container.GetComponent<string>(id));
            // An unknown component id gives null, whereas a missing service throws.
            Assert.Null(container.GetComponent<string>(Guid.NewGuid()));
            Assert.ThrowsAny<Exception>(() => container.GetService<IFirst>());
        }
    }
}
