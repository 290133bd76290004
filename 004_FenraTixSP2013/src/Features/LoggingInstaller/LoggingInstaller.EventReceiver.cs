using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using FenraTix.SP2013.Logging;

namespace FenraTix.SP2013.Features.LoggingInstaller
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("05d76814-c8de-4437-a14b-58c034e3edfe")]
    public class LoggingInstallerEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Only a parent of type SPWebService gets the logging service registered on its farm. For
        /// any other parent the handler does nothing.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWebService webService = properties.Feature.Parent as SPWebService;
            if (webService != null)
            {
                SPFarm farm = webService.Farm;
                LoggingService.RegisterService(farm);
            }
        }

        /// <summary>
        /// Unregistering happens in Deactivating, while the feature is still active, and on the
        /// same farm that activation used.
        /// </summary>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            SPWebService webService = properties.Feature.Parent as SPWebService;
            if (webService != null)
            {
                SPFarm farm = webService.Farm;
                LoggingService.UnregisterService(farm);
            }
        }
    }
}
