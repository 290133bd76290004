using FenraTix.Logging;
using FenraTix.SP2013.AppArch.SharePoint;
using FenraTix.SP2013.Licensing;
using FenraTix.SP2013.Licensing.Implementations.OnPrem;
using FenraTix.SP2013.Logging;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.AppArch
{
    /// <summary>
    /// The framework's composition root. Every service is built anew on each resolve over
    /// SPFarm.Local, so it always reads the farm's current data. Loggers are registered by category
    /// name; an unknown name resolves to the first one, the "General" logger.
    /// </summary>
    public class IoC : FenraTix.Dependency.IoC
    {
        private static IoC local;

        private IoC()
        {
            Register<IProductPropertyManager>(() => new FarmPropertyManager(SPFarm.Local), true);
            Register<IEnvironmentRegistration>(() => new OnPremiseEnvironmentRegistration(new OnPremEnvironmentRegInfo(), Resolve<IProductPropertyManager>()), true);
            Register<ILicenseStore>(() => LicenseStore.GetLocal(SPFarm.Local), true);
            Register<ILicenseManager>(() => new LicenseManager(Resolve<ILicenseStore>()), true);
            Register<ILicenseChecker>(() => new OnPremiseLicenseChecker(Resolve<ILicenseManager>()), true);
            Register<ILicenseKeyValidator>(() => new OnPremLicenseKeyValidator(), true);
            Register<ILogger>(() => new Logger(), true);
            foreach (string category in Categories.GetLocal(SPFarm.Local).Names)
            {
                RegisterLogger(category);
            }
        }

        /// <summary>
        /// The container of this process, built on first use; SPFarm.Local must be set by then.
        /// </summary>
        public static IoC Local
        {
            get
            {
                if (local == null)
                {
                    local = new IoC();
                }

                return local;
            }
        }

        public void RegisterLogger(string category)
        {
            Register<ILogger>(() => new Logger(category), true, category);
        }
    }
}
