using System;
using System.Collections.Generic;
using System.Linq;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// Tracks products in a licence store, one entry per product ID; every change is saved.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        private readonly ILicenseStore store;

        public LicenseManager(ILicenseStore store)
        {
            this.store = store;
        }

        public ILicensedProductInstance GetProduct(Guid productId)
        {
            return store.Products.FirstOrDefault(p => p.ID == productId);
        }

        public IEnumerable<ILicensedProductInstance> GetProducts()
        {
            return store.Products;
        }

        /// <summary>
        /// A product already tracked under the same ID is kept, with its licence data.
        /// </summary>
        public void AddProduct(ILicensedProductInstance product)
        {
            if (GetProduct(product.ID) != null)
            {
                return;
            }
            store.Products.Add(product);
            store.Save();
        }

        public void RemoveProduct(ILicensedProductInstance product)
        {
            RemoveProduct(product.ID);
        }

        public void RemoveProduct(Guid productId)
        {
            store.Products.RemoveAll(p => p.ID == productId);
            store.Save();
        }

        public void ModifyProduct(ILicensedProductInstance product)
        {
            int index = store.Products.FindIndex(p => p.ID == product.ID);
            if (index >= 0)
            {
                store.Products[index] = product;
            }
            store.Save();
        }
    }
}
