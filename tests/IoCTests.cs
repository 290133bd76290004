using FenraTix.Dependency;
using Xunit;

namespace FenraTix.Tests
{
    public class IoCTests
    {
        /// <summary>
        /// Each test builds its own container, so registrations never carry over between tests.
        /// </summary>
        class Container : IoC { }

        class Service { public string Tag; }

        [Fact]
        public void RegistersResolvesAndUnregisters()
        {
            var ioc = new Container();
            // The bool chooses a new instance on each Resolve (true) or one shared instance
            // (false).
            ioc.Register(() => new Service { Tag = "shared" }, false);
            ioc.Register(() => new Service { Tag = "fresh" }, true, "fresh");

            var shared = ioc.Resolve<Service>();
            Assert.Equal("shared", shared.Tag);
            Assert.Same(shared, ioc.Resolve<Service>());

            var fresh = ioc.Resolve<Service>("fresh");
            Assert.Equal("fresh", fresh.Tag);
            Assert.NotSame(fresh, ioc.Resolve<Service>("fresh"));

            ioc.Unregister<Service>("fresh");
            // A name with no entry of its own resolves to the type's first registration.
            Assert.Equal("shared", ioc.Resolve<Service>("fresh").Tag);
            ioc.Unregister<Service>();
            // With nothing registered, Resolve gives null instead of throwing.
            Assert.Null(ioc.Resolve<Service>());
        }

        [Fact]
        public void NamesOfOneTypeAndSharingAreKeptApart()
        {
            var ioc = new Container();
            ioc.Register(() => new Service { Tag = "a" }, false, "a");
            ioc.Register(() => new Service { Tag = "b" }, false, "b");
            // Registering a name again does not replace it: "b" still resolves to the first entry.
            ioc.Register(() => new Service { Tag = "again" }, false, "b");

            Assert.Equal("a", ioc.Resolve<Service>("a").Tag);
            Assert.Equal("b", ioc.Resolve<Service>("b").Tag);
            Assert.Equal("a", ioc.Resolve<Service>("unknown").Tag);
        }

        [Fact]
        public void UnnamedUnregisterLeavesNamedEntries()
        {
            var ioc = new Container();
            ioc.Register(() => new Service { Tag = "named" }, false, "named");
            // An unnamed Unregister removes only the unnamed entry. An unnamed Resolve then finds
            // the named one.
            ioc.Unregister<Service>();
            Assert.Equal("named", ioc.Resolve<Service>().Tag);
        }
    }
}
