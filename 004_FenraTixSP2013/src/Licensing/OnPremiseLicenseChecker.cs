using System;
using System.Linq;
using FenraTix.Security;
using Checksums;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// Decides whether a licensed product may be activated or run on the local SharePoint server.
    /// </summary>
    public sealed class OnPremiseLicenseChecker : ILicenseChecker
    {
        const int keyNumToCheck = 0;
        const uint keyBase = 1;

        private ILicenseManager licenseManager;

        private IUInt16HashProvider checksum = new ChecksumCalculator();

        public OnPremiseLicenseChecker(ILicenseManager licenseManager)
        {
            this.licenseManager = licenseManager;
        }

        public bool VerifyLicenseKey(string key, Guid productId)
        {
            return ValueHolder06.Instance.Invoke(this, key, productId);
        }

        public bool IsLicenseKeyValid(string key, Guid productId)
        {
            return VerifyLicenseKey(key, productId);
        }

        /// <summary>
        /// Any exception in the checks gives false, so failures deny activation rather than
        /// propagate.
        /// </summary>
        public bool CanActivate(IProduct productInfo)
        {
            try
            {
                if (productInfo == null)
                    // Query called on unknown product.
                    return false;

                if (!productInfo.RequiresLicense)
                    // Product does not require licensing.
                    return true;

                if (productInfo.IsInTrialPeriod())
                    // Product is in trial period.
                    return true;

                // Get the licensed product instance from the license
                // manager for license key information.
                var licensedProduct = licenseManager.GetProduct(productInfo.ID);
                if (licensedProduct == null)
                    // Product has not been licensed.
                    return false;

                // Validate the product license key.
                if (!IsLicenseKeyValid(licensedProduct.LicenseKey, productInfo.ID))
                    // Product has not been licensed correctly.
                    return false;

                // The product's server limit applies unless a readable override key gives a
                // different non-zero count.
                int numberOfLicensedServers = productInfo.NumberOfServers;
                if ((licensedProduct.NumberOfLicensedServersOverrideKey ?? "").Trim() != "")
                {
                    // Dashes and surrounding spaces are removed and the text lowered before
                    // decryption, so the key can be entered in grouped or mixed-case form.
                    string val = licensedProduct.NumberOfLicensedServersOverrideKey.Replace("-", "").Trim();

                    // The override is bound to this license key and product ID, so it cannot be
                    // reused with another license.
                    string decrypt = DecryptOverrideKey(val.ToLower(), licensedProduct.LicenseKey + "|" + productInfo.ID);

                    int overrideVal = 0;
                    // If parsing fails or the result is zero, overrideVal stays 0 and the
                    // product's own server count is kept.
                    Int32.TryParse((decrypt ?? "").Replace("Z", ""), out overrideVal);
                    if (overrideVal != 0)
                    {
                        numberOfLicensedServers = overrideVal;
                    }
                }

                // Check that the product can be used on this number of servers.
                if (licensedProduct.LicensedServers.Count > numberOfLicensedServers)
                    // Product has already been activated on the maximum SharePoint servers.
                    return false;

                // Check that this server has been activated.
                if (licensedProduct.LicensedServers.Any(p => p.Id.Equals(SPServer.Local.Id)))
                    // Product has already been activated on this server.
                    return true;

                // Even within the limit, false is returned when this server is not already in the
                // licensed list.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the same checks as CanActivate, so a change to one should be matched in the
        /// other.
        /// </summary>
        public bool CanRun(IProduct productInfo)
        {
            try
            {
                if (productInfo == null)
                    // Query called on unknown product.
                    return false;

                if (!productInfo.RequiresLicense)
                    // Product does not require licensing.
                    return true;

                if (productInfo.IsInTrialPeriod())
                    // Product is in trial period.
                    return true;

                // Get the licensed product instance from the license
                // manager for license key information.
                var licensedProduct = licenseManager.GetProduct(productInfo.ID);
                if (licensedProduct == null)
                    // Product has not been licensed.
                    return false;

                // Validate the product license key.
                if (!IsLicenseKeyValid(licensedProduct.LicenseKey, productInfo.ID))
                    // Product has not been licensed correctly.
                    return false;

                int numberOfLicensedServers = productInfo.NumberOfServers;
                if ((licensedProduct.NumberOfLicensedServersOverrideKey ?? "").Trim() != "")
                {
                    string val = licensedProduct.NumberOfLicensedServersOverrideKey.Replace("-", "").Trim();

                    string decrypt = DecryptOverrideKey(val.ToLower(), licensedProduct.LicenseKey + "|" + productInfo.ID);

                    int overrideVal = 0;
                    Int32.TryParse((decrypt ?? "").Replace("Z", ""), out overrideVal);
                    if (overrideVal != 0)
                    {
                        numberOfLicensedServers = overrideVal;
                    }
                }

                // Check that the product can be used on this number of servers.
                if (licensedProduct.LicensedServers.Count > numberOfLicensedServers)
                    // Product has already been activated on the maximum SharePoint servers.
                    return false;

                // Check that this server has been activated.
                if (licensedProduct.LicensedServers.Any(p => p.Id.Equals(SPServer.Local.Id)))
                    // Product has already been activated on this server.
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }

        private static string DecryptOverrideKey(string encryptedValue, string key)
        {
            return ValueHolder03.Instance.Invoke(encryptedValue, key);
        }
    }
}
