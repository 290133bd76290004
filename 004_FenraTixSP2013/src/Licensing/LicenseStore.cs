using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// The tracked products, kept in the farm as the persisted object
    /// Constants.PersistedObjects.LicenseStore. Save writes them there.
    /// </summary>
    [Serializable]
    public class LicenseStore : SPPersistedObject, ILicenseStore
    {
        [Persisted]
        private List<ILicensedProductInstance> _Products = new List<ILicensedProductInstance>();

        public LicenseStore() { }

        private LicenseStore(SPFarm farm)
            : base("LicenseStore", farm, Constants.PersistedObjects.LicenseStore) { }

        /// <summary>
        /// The store kept in the farm, or a new empty one that Save will keep there.
        /// </summary>
        public static LicenseStore GetLocal(SPFarm farm)
        {
            return farm.GetObject(Constants.PersistedObjects.LicenseStore) as LicenseStore ?? new LicenseStore(farm);
        }

        public List<ILicensedProductInstance> Products
        {
            get { return _Products; }
            set { _Products = value; }
        }

        public void Save()
        {
            Update();
        }
    }
}
