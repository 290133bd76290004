using System;
using FenraTix.SP2013.AppArch.SharePoint;
using FenraTix.SP2013.Licensing.Implementations.OnPrem;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using FenraTix.Security.CodeAccess;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// Represents the OnPremise environment registration.
    /// </summary>
    [Serializable()]
    public sealed class OnPremiseEnvironmentRegistration : SPAutoSerializingObject, IEnvironmentRegistration
    {
        /// <summary>
        /// Project registration properties
        /// </summary>
        [Persisted]
        private OnPremEnvironmentRegInfo _TypedRegInfo = null;

        /// <summary>
        /// Untyped view of the registration info. It is not marked Persisted, so only _TypedRegInfo
        /// is stored with the object.
        /// </summary>
        private IEnvironmentRegInfo _regInfo;
        private IProductPropertyManager productPropertyManager;
        /// <summary>
        /// Initializes a new instance of the <see cref="OnPremiseEnvironmentRegistration"/> class.
        /// </summary>
        public OnPremiseEnvironmentRegistration() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnPremiseEnvironmentRegistration"/> class.
        /// </summary>
        /// <param name="regInfo">Environment registration information.</param>
        /// <param name="productPropertyManager">The product property manager.</param>
        public OnPremiseEnvironmentRegistration(IEnvironmentRegInfo regInfo, IProductPropertyManager productPropertyManager)
        {
            _regInfo = regInfo;
            // Yields null for any other IEnvironmentRegInfo implementation. In that case only
            // _regInfo holds the value, and it is not persisted.
            _TypedRegInfo = regInfo as OnPremEnvironmentRegInfo;
            this.productPropertyManager = productPropertyManager;
        }

        /// <summary>
        /// Gets the environment registration infomration.
        /// </summary>
        /// <value>The environment registration information.</value>
        public IEnvironmentRegInfo EnvironmentRegInfo
        {
            get
            {
                // After deserialization only the persisted typed field is set, so it wins and
                // refreshes the untyped field.
                if (_TypedRegInfo != null)
                {
                    _regInfo = _TypedRegInfo;

                    return _TypedRegInfo;
                }

                return _regInfo;
            }
        }

        /// <summary>
        /// Registers the provided product in the servers environment registration.
        /// </summary>
        /// <param name="productInfo">The product info.</param>
        public void RegisterInEnvironment(IProduct productInfo)
        {
            // The access check runs before any argument checks, so an unauthorized caller gets no
            // validation feedback.
            CodeAccessWatcher.Local.CheckMethodAcess();

            if (productInfo == null)
            {
                throw new ArgumentException("Product cannot be null during registration");
            }
            if (productInfo.ID == Guid.Empty)
            {
                throw new ArgumentException("Invalid product");
            }

            // The key is the product GUID plus "-i", for example "3f2c...-i".
            // GetEnvironmentRegInfo must build the same key.
            string regID = GenerateRegistrationId(productInfo);

            // Registering twice keeps the first install date; nothing is overwritten or saved
            // again.
            if (this.productPropertyManager.ContainsKey(regID))
            {
                return;
            }

            // Local server time is stored as the install date; Save must follow or the entry is
            // not persisted.
            this.productPropertyManager.Add(regID, DateTime.Now);
            this.productPropertyManager.Save();
        }

        public void UnregisterInEnvironment(IProduct productInfo)
        {
            CodeAccessWatcher.Local.CheckMethodAcess();
        }


        private string GenerateRegistrationId(IProduct productInfo)
        {
            return String.Format("{0}-i", productInfo.ID);
        }
        

        /// <summary>
        /// Gets the environment registration info for a particular product instance.
        /// </summary>
        /// <param name="productInfo">The product info.</param>
        /// <returns>Well-formed instance of object implementing <see cref="IEnvironmentRegInfo"/>interface.</returns>
        public IEnvironmentRegInfo GetEnvironmentRegInfo(IProduct productInfo)
        {
            if (productInfo == null)
            {
                throw new ArgumentException("Product cannot be null during registration");
            }
            if (productInfo.ID == Guid.Empty)
            {
                throw new ArgumentException("Invalid product");
            }

            string regID = GenerateRegistrationId(productInfo);

            // The stored value is read back with a cast to DateTime, so only RegisterInEnvironment
            // should write this key.
            if (this.productPropertyManager.ContainsKey(regID))
            {
                //It's there
                DateTime installDate = (DateTime)this.productPropertyManager.GetValue(regID);
                if (this.EnvironmentRegInfo != null)
                {
                    this.EnvironmentRegInfo.InstalledDate = installDate;
                    return this.EnvironmentRegInfo;
                }
                return null;
            }
            else
            {
                if (this.EnvironmentRegInfo != null)
                {
                    // DateTime.MinValue marks a product that has never been registered.
                    this.EnvironmentRegInfo.InstalledDate = DateTime.MinValue;
                    return this.EnvironmentRegInfo;
                }
                return null;
            }
        }
    }
}
