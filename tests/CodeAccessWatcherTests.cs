using FenraTix.Security.CodeAccess;
using Xunit;

namespace FenraTix.Tests
{
    public class CodeAccessWatcherTests
    {
        [Fact]
        public void ChecksLetTheCallerThrough()
        {
            var watcher = CodeAccessWatcher.Local;
            // Local returns one shared instance, and none of the three checks throws here.
            Assert.Same(watcher, CodeAccessWatcher.Local);
            watcher.CheckPropertyGetterAccess();
            watcher.CheckPropertySetterAccess();
            watcher.CheckMethodAcess();
        }
    }
}
