/*
 * Validates on-premises license keys: a product key, and additional-server keys that also report
 * how many servers they cover. Server-key checks and the server count are passed to Invoke methods
 * of shared ValueHolder instances. The product-key check runs a checksum of the key through
 * ChecksumService.CheckSignature. GetNumberOfServersFromLicenseKey and ValidateProductLicenseKey
 * catch every exception and return zero or false instead.
 */
namespace FenraTix.SP2013.Licensing.Implementations.OnPrem
{
    using Checksums;
    using System;
    using System.Runtime.CompilerServices;

    public class OnPremLicenseKeyValidator : ILicenseKeyValidator
    {
        private const int SubKeyIndex = 0;
        private const int SubKeyBase = 1;

        public OnPremLicenseKeyValidator()
        {
        }

        private int GetServerCountFromKey(string serverLicenseKey, ILicensedProductInstance licensedProductInstance)
        {
            return ValueHolder31.Instance.Invoke(this, serverLicenseKey, licensedProductInstance);
        }

        private bool ValidateServerKey(string serverLicenseKey, ILicensedProductInstance licensedProductInstance)
        {
            return ValueHolder01.Instance.Invoke(this, serverLicenseKey, licensedProductInstance);
        }

        private static string TransformKey(string first, string second)
        {
            return ValueHolder27.Instance.Invoke(first, second);
        }

        public int GetNumberOfServersFromLicenseKey(string serverLicenseKey, ILicensedProductInstance licensedProductInstance)
        {
            try
            {
                // Any exception while reading the count becomes zero servers, so a result of zero
                // covers both a key for no servers and an unreadable key.
                return this.GetServerCountFromKey(serverLicenseKey, licensedProductInstance);
            }
            catch
            {
                return 0;
            }
        }

        public bool ValidateAdditionalServerLicenseKey(string serverLicenseKey, ILicensedProductInstance licensedProductInstance)
        {
            // Unlike the other two public checks, this one has no try/catch, so an exception from
            // the check reaches the caller.
            return this.ValidateServerKey(serverLicenseKey, licensedProductInstance);
        }

        public bool ValidateProductLicenseKey(string key, IProduct product)
        {
            try
            {
                // A key, a product and a non-empty product ID must all be present before any
                // checksum work; if one is missing the result is false, not an exception.
                if (string.IsNullOrEmpty(key))
                {
                    return false;
                }
                if (product == null)
                {
                    return false;
                }
                if (product.ID == Guid.Empty)
                {
                    return false;
                }
                product.ID.ToString();
                // The key's own checksum seeds the hasher, and CheckSignature then checks that
                // same key with it and a new ChecksumCalculator; the product ID plays no part in
                // the result.
                uint statusKey = ChecksumService.ComputeChecksum(key);
                return ChecksumService.CheckSignature(new ChecksumCalculator(), new LicenseKeyHasher(statusKey), key, 0, 1);
            }
            catch
            {
                // Any exception during the check counts as an invalid key.
                return false;
            }
        }
    }
}
