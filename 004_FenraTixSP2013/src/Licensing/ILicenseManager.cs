using System;
using System.Collections.Generic;
using System.Linq;

namespace FenraTix.SP2013.Licensing
{
    #region interface ILicenseManager
    /// <summary>
    /// The interface for a License Manager object.
    /// </summary>
    public interface ILicenseManager
    {
        /// <summary>
        /// Gets the product that has the specified product ID.
        /// </summary>
        /// <param name="productId">The ID of the product.</param>
        ILicensedProductInstance GetProduct(System.Guid productId);


        /// <summary>
        /// Gets all the products being tracked by the License Manager.
        /// </summary>
        IEnumerable<ILicensedProductInstance> GetProducts();

        /// <summary>
        /// Adds a product to be tracked by the License Manager.
        /// </summary>
        /// <param name="product">The product to add.</param>
        void AddProduct(ILicensedProductInstance product);

        /// <summary>
        /// Removes the product from being tracked by the License Manager.
        /// </summary>
        /// <param name="product">The product to remove.</param>
        void RemoveProduct(ILicensedProductInstance product);


        /// <summary>
        /// Removes the product from being tracked by the License Manager.
        /// </summary>
        /// <param name="productId">The product ID to remove.</param>
        void RemoveProduct(System.Guid productId);


        /// <summary>
        /// Modifies the product in the License Manager.
        /// </summary>
        /// <param name="product">The product to modify.</param>
        void ModifyProduct(ILicensedProductInstance product);

        #endregion
    }
}
