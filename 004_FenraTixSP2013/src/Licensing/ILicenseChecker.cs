/*
 * Declares license checks: key validity for a product ID, and whether a product may activate or
 * run.
 */
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.Licensing
{
    public interface ILicenseChecker
    {
        bool IsLicenseKeyValid(string key, System.Guid productId);

        bool CanActivate(IProduct productInfo);

        bool CanRun(IProduct productInfo);
    }
}
