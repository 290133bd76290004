/*
 * Declares license key validation for a product and for additional-server keys, plus reading how
 * many servers a server key grants to a licensed product instance.
 */
namespace FenraTix.SP2013.Licensing
{
    public interface ILicenseKeyValidator
    {
        bool ValidateProductLicenseKey(string key, IProduct product);

        bool ValidateAdditionalServerLicenseKey(string serverLicenseKey, ILicensedProductInstance licensedProductInstance);

        int GetNumberOfServersFromLicenseKey(string serverLicenseKey, ILicensedProductInstance licensedProductInstance);
    }
}
