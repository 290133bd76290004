using System;
using System.Collections.Generic;
using Microsoft.SharePoint.Administration;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// A product with its licence data, as the licence store keeps it. The product's own members
    /// are answered by the product.
    /// </summary>
    [Serializable]
    public class LicensedProductInstance : SPAutoSerializingObject, ILicensedProductInstance
    {
        [Persisted]
        private IProduct _Product;
        [Persisted]
        private string _LicenseKey;
        [Persisted]
        private List<IServerRep> _LicensedServers = new List<IServerRep>();
        [Persisted]
        private string _NumberOfLicensedServersOverrideKey;

        public LicensedProductInstance() { }

        public Guid ID { get { return _Product.ID; } }

        public string Name { get { return _Product.Name; } }

        public string Version { get { return _Product.Version; } }

        public int NumberOfServers { get { return _Product.NumberOfServers; } }

        public bool RequiresLicense { get { return _Product.RequiresLicense; } }

        public Guid SolutionId { get { return _Product.SolutionId; } }

        public int TrialDays { get { return _Product.TrialDays; } }

        /// <summary>
        /// Not stored here. It comes from the product on each read, so it follows the environment
        /// registration.
        /// </summary>
        public DateTime InitialInstallDate { get { return _Product.InitialInstallDate; } }

        public ServerType AllowableServerTypes { get { return _Product.AllowableServerTypes; } }

        public string LicenseKey
        {
            get { return _LicenseKey; }
            set { _LicenseKey = value; }
        }

        public List<IServerRep> LicensedServers
        {
            get { return _LicensedServers; }
            set { _LicensedServers = value; }
        }

        public string NumberOfLicensedServersOverrideKey
        {
            get { return _NumberOfLicensedServersOverrideKey; }
            set { _NumberOfLicensedServersOverrideKey = value; }
        }

        public bool IsInTrialPeriod()
        {
            return _Product.IsInTrialPeriod();
        }

        public void SetEnvironmentRegister(IEnvironmentRegistration register)
        {
            _Product.SetEnvironmentRegister(register);
        }

        /// <summary>
        /// The product's NumberOfServers, or the count a valid additional-server key gives when
        /// that is higher. int.MaxValue means no limit.
        /// </summary>
        public int GetNumberOfAllowableServers(ILicenseKeyValidator keyValidator)
        {
            int numberOfServers = NumberOfServers;
            // The override key counts only when it is not empty and the validator accepts it for
            // this instance. Otherwise the product's own count is used.
            if (!string.IsNullOrEmpty(_NumberOfLicensedServersOverrideKey) && keyValidator.ValidateAdditionalServerLicenseKey(_NumberOfLicensedServersOverrideKey, this))
            {
                // A key can raise the count but never lower it. With NumberOfServers 2, a key for
                // 5 gives 5 and a key for 1 gives 2.
                numberOfServers = Math.Max(numberOfServers, keyValidator.GetNumberOfServersFromLicenseKey(_NumberOfLicensedServersOverrideKey, this));
            }

            return numberOfServers;
        }

        public void SetProduct(IProduct product)
        {
            _Product = product;
        }

        public void SetLicenseInformation(ILicenseInformation information)
        {
            _LicenseKey = information.LicenseKey;
            // All three fields are replaced together, including with whatever null values the
            // information holds.
            _LicensedServers = information.LicensedServers;
            _NumberOfLicensedServersOverrideKey = information.NumberOfLicensedServersOverrideKey;
        }
    }
}
