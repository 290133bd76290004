using System;
using System.Linq;
using FenraTix.SharePoint2013.DeleteByView;
using FenraTix.SharePoint2013.DeleteByView.Features.FarmRegistration;
using FenraTix.SP2013.AppArch;
using FenraTix.SP2013.Licensing;
using FenraTix.SP2013.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace FenraTix.Tests
{
    /// <summary>A new local farm with this machine as its one server, for tests that share SPFarm.Local.</summary>
    internal static class TestFarm
    {
        /// <summary>
        /// Replaces SPFarm.Local, so each test starts from an empty farm and a new property bag.
        /// </summary>
        public static SPFarm NewLocal()
        {
            var farm = new SPFarm();
            SPFarm.Local = farm;
            farm.Servers.Add(new SPServer(Environment.MachineName, SPServerRole.SingleServer, farm));
            return farm;
        }

        public static SPFeatureReceiverProperties FeatureOn(SPFarm farm)
        {
            return new SPFeatureReceiverProperties(new SPFeature(new SPWebService(farm)));
        }
    }

    public class LicensingTests
    {
        class FreeProduct : ProductInfo
        {
            public override Guid ID { get { return new Guid("5a0c1f0e-6d3e-4d8f-9a53-0c1d7a6b2e11"); } }
            public override bool RequiresLicense { get { return false; } }
        }

        /// <summary>
        /// The install date is stored in the farm's properties under the product ID plus "-i".
        /// </summary>
        static readonly string InstallDateKey = new ProductInfo().ID + "-i";

        [Fact]
        public void FarmRegistration_ActivatedTwice_RegistersOnce_AndDeactivationTakesItOut()
        {
            var farm = TestFarm.NewLocal();
            int updates = 0;
            // Counting Updated shows that the second activation does not persist the farm again.
            farm.Updated += (s, e) => updates++;
            var feature = new FarmRegistrationEventReceiver();

            feature.FeatureActivated(TestFarm.FeatureOn(farm));
            var installed = (DateTime)farm.Properties[InstallDateKey];
            // The second activation must keep both the stored date and the registered product.
            feature.FeatureActivated(TestFarm.FeatureOn(farm));

            Assert.Equal(1, updates);
            Assert.Equal(installed, (DateTime)farm.Properties[InstallDateKey]);
            // The date is taken from local time (DateTime.Now).
            Assert.InRange(installed, DateTime.Now.AddMinutes(-1), DateTime.Now);
            var products = IoC.Local.Resolve<ILicenseManager>().GetProducts().ToList();
            Assert.Single(products);
            Assert.Equal(installed, products[0].InitialInstallDate);
            // The manager returns the same object the persisted store holds.
            Assert.Same(products[0], ((ILicenseStore)farm.GetObject(FenraTix.SP2013.Constants.PersistedObjects.LicenseStore)).Products[0]);
            Assert.Equal("Delete By View", Categories.GetLocal(farm).ValidateCategory("Delete By View"));
            Assert.True(IoC.Local.Resolve<ILicenseChecker>().CanRun(new ProductInfo()));

            feature.FeatureDeactivating(TestFarm.FeatureOn(farm));

            Assert.Empty(IoC.Local.Resolve<ILicenseManager>().GetProducts());
            // Once the category is removed, ValidateCategory falls back to "General".
            Assert.Equal("General", Categories.GetLocal(farm).ValidateCategory("Delete By View"));
            // Deactivation leaves the install date in the farm's properties.
            Assert.Equal(installed, new ProductInfo().InitialInstallDate);
        }

        // daysAgo: how long ago the install date was stored; -1 = never registered.
        [Theory]
        [InlineData(false, -1, null, true)]
        [InlineData(true, 14, null, true)]
        [InlineData(true, -1, null, false)]
        [InlineData(true, 15, null, false)]
        [InlineData(true, 400, "AAAA-BBBB-CCCC-DDDD", false)]
        public void CanRunAndCanActivate_FollowLicenceAndTrial(bool requiresLicense, int daysAgo, string key, bool expected)
        {
            var farm = TestFarm.NewLocal();
            IProduct product = requiresLicense ? new ProductInfo() : new FreeProduct();
            // A product that needs no licence runs without registration. A licensed one runs 14
            // days after install but not 15, or never when no date is stored. A key does not
            // extend this, since every key is refused.
            if (daysAgo >= 0)
                farm.Properties[product.ID + "-i"] = DateTime.Now.AddDays(-daysAgo);
            if (key != null)
            {
                var instance = new LicensedProductInstance { LicenseKey = key };
                instance.SetProduct(product);
                IoC.Local.Resolve<ILicenseManager>().AddProduct(instance);
            }
            var checker = IoC.Local.Resolve<ILicenseChecker>();

            Assert.Equal(expected, checker.CanRun(product));
            Assert.Equal(expected, checker.CanActivate(product));
        }

        [Fact]
        public void UnknownProduct_CannotRunOrActivate()
        {
            TestFarm.NewLocal();
            var checker = IoC.Local.Resolve<ILicenseChecker>();

            // An unknown (null) product gives false rather than throwing.
            Assert.False(checker.CanRun(null));
            Assert.False(checker.CanActivate(null));
        }

        [Theory]
        [InlineData("")]
        [InlineData("AAAA-BBBB-CCCC-DDDD")]
        public void EveryKeyIsRefused(string key)
        {
            TestFarm.NewLocal();
            // Even an empty key is refused.
            var product = new LicensedProductInstance { NumberOfLicensedServersOverrideKey = key };
            product.SetProduct(new ProductInfo());
            var validator = IoC.Local.Resolve<ILicenseKeyValidator>();

            Assert.False(IoC.Local.Resolve<ILicenseChecker>().IsLicenseKeyValid(key, product.ID));
            Assert.False(validator.ValidateProductLicenseKey(key, product));
            Assert.Equal(0, validator.GetNumberOfServersFromLicenseKey(key, product));
            // With no servers granted by the key, the allowable count equals NumberOfServers.
            Assert.Equal(product.NumberOfServers, product.GetNumberOfAllowableServers(validator));
        }
    }
}
