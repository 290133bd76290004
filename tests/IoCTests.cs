using FenraTix.Dependency;
using Xunit;

namespace FenraTix.Tests
{
    public class IoCTests
    {
        class Container : IoC { }

        [Fact]
        public void Sanity()
        {
            var c = new Container();
            c.Register<object>(() => new object(), false);
            Assert.NotNull(c.Resolve<object>());
        }
    }
}
