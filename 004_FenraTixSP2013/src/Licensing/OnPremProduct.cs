using System;
using FenraTix.SP2013.AppArch;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// Base of an on-premise product. The install date is read from the environment registration
    /// (DateTime.MinValue when the product was never registered); the trial holds while fewer than
    /// TrialDays whole days have passed since it.
    /// </summary>
    [Serializable]
    public abstract class OnPremProduct : IProduct
    {
        /// <summary>
        /// Not stored with the product; when none is set, the registration of IoC.Local is used.
        /// </summary>
        [NonSerialized]
        private IEnvironmentRegistration environmentRegister;

        public abstract Guid ID { get; }

        public abstract string Name { get; }

        public abstract string Version { get; }

        public abstract int NumberOfServers { get; }

        public abstract bool RequiresLicense { get; }

        public abstract Guid SolutionId { get; }

        public abstract int TrialDays { get; }

        public abstract ServerType AllowableServerTypes { get; }

        public DateTime InitialInstallDate
        {
            get
            {
                IEnvironmentRegistration register = environmentRegister ?? IoC.Local.Resolve<IEnvironmentRegistration>();
                return register.GetEnvironmentRegInfo(this).InstalledDate;
            }
        }

        public bool IsInTrialPeriod()
        {
            return DateTime.Now.Subtract(InitialInstallDate).Days < TrialDays;
        }

        public void SetEnvironmentRegister(IEnvironmentRegistration register)
        {
            environmentRegister = register;
        }
    }
}
