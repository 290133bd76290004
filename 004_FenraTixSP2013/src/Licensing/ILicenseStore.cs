using System.Collections.Generic;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// Persists the tracked products; changes to Products are expected to be written only by Save.
    /// </summary>
    public interface ILicenseStore
    {
        List<ILicensedProductInstance> Products { get; set; }

        /// <summary>
        /// Saves the license data.
        /// </summary>
        void Save();
    }
}
