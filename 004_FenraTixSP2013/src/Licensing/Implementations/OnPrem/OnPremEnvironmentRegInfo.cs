using System;
using Microsoft.SharePoint.Administration;
using FenraTix.Security.CodeAccess;

namespace FenraTix.SP2013.Licensing.Implementations.OnPrem
{
    /// <summary>
    /// On Premise version of the Environment Reg Info
    /// </summary>
    [global::System.Serializable]
    public sealed class OnPremEnvironmentRegInfo : SPAutoSerializingObject, IEnvironmentRegInfo
    {
        #region Fields (1)

        /// <summary>
        /// Marked for SharePoint auto-serialization, so the install date is kept with the persisted
        /// object. The getter has no access check.
        /// </summary>
        [Persisted]
        private DateTime installedDate;

        #endregion Fields
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="OnPremEnvironmentRegInfo" /> class.
        /// </summary>
        public OnPremEnvironmentRegInfo()
        {
        }

        #endregion Constructors
        #region Properties (1)

        /// <summary>
        /// Gets or sets the installed date.
        /// </summary>
        /// <value>
        /// The installed date.
        /// </value>
        public DateTime InstalledDate
        {
            get { return installedDate; }
            // Every write goes through the local access check before the field changes, so a
            // caller that fails the check never alters the stored install date.
            set { CodeAccessWatcher.Local.CheckPropertySetterAccess(); installedDate = value; }
        }

        #endregion Properties
    }
}
