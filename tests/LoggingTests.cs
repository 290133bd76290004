using System;
using System.IO;
using System.Linq;
using FenraTix.Logging;
using FenraTix.SharePoint2013.DeleteByView.Features.FarmRegistration;
using FenraTix.SP2013.AppArch;
using FenraTix.SP2013.Features.LoggingInstaller;
using FenraTix.SP2013.Logging;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace FenraTix.Tests
{
    public class LoggingTests
    {
        /// <summary>A farm with the logging service installed and the product's categories registered.</summary>
        static SPFarm InstalledFarm()
        {
            var farm = TestFarm.NewLocal();
            new LoggingInstallerEventReceiver().FeatureActivated(TestFarm.FeatureOn(farm));
            new FarmRegistrationEventReceiver().FeatureActivated(TestFarm.FeatureOn(farm));
            return farm;
        }

        static string[] Output(Action write)
        {
            // Logging writes to the console. The console is swapped for the call and restored even
            // if the write throws, and blank lines are dropped.
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                write();
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void LoggerResolvedByCategory_WritesTraceAndEventUnderIt()
        {
            InstalledFarm();
            var logger = IoC.Local.Resolve<ILogger>("Delete By View");

            // One Error gives two lines: a trace at Unexpected and an event at Error.
            var lines = Output(() => logger.Error("Product Expired"));

            Assert.Equal(new[]
            {
                "Trace|FenraTix Logging Service|Delete By View|Unexpected|Product Expired",
                "Event|FenraTix Logging Service|Delete By View|Error|Product Expired"
            }, lines);
        }

        [Theory]
        [InlineData("Debug", "Trace|FenraTix Logging Service|Delete By View|Verbose|m")]
        [InlineData("Info", "Trace|FenraTix Logging Service|Delete By View|Verbose|m")]
        [InlineData("Warn", "Trace|FenraTix Logging Service|Delete By View|Medium|m")]
        [InlineData("Error", "Trace|FenraTix Logging Service|Delete By View|Unexpected|m", "Event|FenraTix Logging Service|Delete By View|Error|m")]
        [InlineData("Fatal", "Trace|FenraTix Logging Service|Delete By View|High|m", "Event|FenraTix Logging Service|Delete By View|ErrorCritical|m")]
        public void EachLevel_WritesItsMappedSeverities(string level, params string[] expected)
        {
            InstalledFarm();
            ILogger logger = new Logger("Delete By View");

            // Each level's string overload is looked up by name, so the data rows choose the
            // method.
            var lines = Output(() => typeof(ILogger).GetMethod(level, new[] { typeof(string) }).Invoke(logger, new object[] { "m" }));

            Assert.Equal(expected, lines);
        }

        [Fact]
        public void UnregisteredCategory_IsWrittenAsGeneral()
        {
            var farm = TestFarm.NewLocal();
            new LoggingInstallerEventReceiver().FeatureActivated(TestFarm.FeatureOn(farm));

            var lines = Output(() =>
            {
                // Without the farm registration, both a direct Logger and one resolved by name log
                // under General.
                new Logger("Delete By View").Warn("m");
                IoC.Local.Resolve<ILogger>("Not Registered").Warn("m");
            });

            Assert.Equal(new[] { "Trace|FenraTix Logging Service|General|Medium|m", "Trace|FenraTix Logging Service|General|Medium|m" }, lines);
        }

        [Fact]
        public void AfterUninstall_NothingIsWritten()
        {
            var farm = InstalledFarm();
            new LoggingInstallerEventReceiver().FeatureDeactivating(TestFarm.FeatureOn(farm));

            // After uninstall, even Fatal with an exception writes nothing and does not throw.
            Assert.Empty(Output(() => new Logger("Delete By View").Fatal(new InvalidOperationException("x"))));
        }
    }
}
