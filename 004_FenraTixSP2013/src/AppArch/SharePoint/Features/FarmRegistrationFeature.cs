using System.Collections.Generic;
using FenraTix.SP2013.Licensing;
using FenraTix.SP2013.Logging;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.AppArch.SharePoint.Features
{
    /// <summary>
    /// Base of a product's farm feature. Activation registers the product in the environment (the
    /// install date is kept from the first time), adds it to the licence manager and registers its
    /// logging categories; deactivation takes the product and its categories back out.
    /// </summary>
    public abstract class FarmRegistrationFeature : SPFeatureReceiver
    {
        public abstract List<string> LoggingCategories { get; }

        public abstract IProduct Product { get; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            IProduct product = Product;
            IoC.Local.Resolve<IEnvironmentRegistration>().RegisterInEnvironment(product);

            LicensedProductInstance instance = new LicensedProductInstance();
            instance.SetProduct(product);
            IoC.Local.Resolve<ILicenseManager>().AddProduct(instance);

            Categories categories = Categories.GetLocal(SPFarm.Local);
            foreach (string category in LoggingCategories)
            {
                if (!categories.Names.Contains(category))
                {
                    categories.Names.Add(category);
                }
                IoC.Local.RegisterLogger(category);
            }
            categories.Update();
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            IProduct product = Product;
            IoC.Local.Resolve<IEnvironmentRegistration>().UnregisterInEnvironment(product);
            IoC.Local.Resolve<ILicenseManager>().RemoveProduct(product.ID);

            Categories categories = Categories.GetLocal(SPFarm.Local);
            foreach (string category in LoggingCategories)
            {
                categories.Names.Remove(category);
                IoC.Local.Unregister<FenraTix.Logging.ILogger>(category);
            }
            categories.Update();
        }
    }
}
