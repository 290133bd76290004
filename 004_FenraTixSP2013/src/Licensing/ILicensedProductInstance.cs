namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// A product combined with its license data; the allowed server count is worked out through the
    /// validator passed in.
    /// </summary>
    public interface ILicensedProductInstance : IProduct, ILicenseInformation
    {
        /// <summary>
        /// Gets the number of allowable servers for this product instance.
        /// </summary>
        int GetNumberOfAllowableServers(ILicenseKeyValidator keyValidator);

        /// <summary>
        /// Sets the product information.
        /// </summary>
        /// <param name="product">The product information to set.</param>
        void SetProduct(IProduct product);


        /// <summary>
        /// Sets the license information.
        /// </summary>
        /// <param name="information">The license information to set.</param>
        void SetLicenseInformation(ILicenseInformation information);
    }
}
