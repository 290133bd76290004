using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.Logging
{
    /// <summary>
    /// The logging categories registered in the farm, kept there as a persisted object. A name
    /// that is not registered is logged under "General".
    /// </summary>
    [Serializable]
    public class Categories : SPPersistedObject
    {
        private static readonly Guid CategoriesId = new Guid("cbda6c14-1346-49bc-ac88-0f8da5a7db7b");

        [Persisted]
        private List<string> names = new List<string>();

        public Categories() { }

        private Categories(SPFarm farm)
            : base("LoggingCategories", farm, CategoriesId) { }

        /// <summary>
        /// The categories kept in the farm, or a new empty set that Update will keep there.
        /// </summary>
        public static Categories GetLocal(SPFarm farm)
        {
            return farm.GetObject(CategoriesId) as Categories ?? new Categories(farm);
        }

        public List<string> Names
        {
            get { return names; }
        }

        public string ValidateCategory(string name)
        {
            return names.Contains(name) ? name : "General";
        }
    }
}
