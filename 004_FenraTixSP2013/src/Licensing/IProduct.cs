using System;

namespace FenraTix.SP2013.Licensing
{
    /// <summary>
    /// Flags: values can be combined, e.g. WFE | Application = 3 means the product can be used on both WFE
    /// and application servers.
    /// </summary>
    [Flags]
    /// <summary>
    /// The type of servers for which a product is usable.
    /// </summary>
    public enum ServerType
    {
        /// <summary>
        /// No Server is specified.
        /// </summary>
        None = 0,


        /// <summary>
        /// The product is usable on a WFE Server.
        /// </summary>
        WFE = 1,


        /// <summary>
        /// The product is usable on an Application Server.
        /// </summary>
        Application = 2,

        /// <summary>
        /// The product is usable on a Database Server.
        /// </summary>
        Database = 4
    };



    /// <summary>
    /// Description of an add-on product: identity, solution, license needs, trial length and
    /// allowed server types.
    /// </summary>
    public interface IProduct
    {
        System.Guid ID { get; }

        string Name { get; }

        string Version { get; }

        
        /// <summary>
        /// Server count the product allows without extra server keys.
        /// </summary>
        int NumberOfServers { get; }

        bool RequiresLicense { get; }


        System.Guid SolutionId { get; }

        
        /// <summary>
        /// Trial length in days, counted from InitialInstallDate.
        /// </summary>
        int TrialDays { get; }

        bool IsInTrialPeriod();

        
        System.DateTime InitialInstallDate { get; }

        
        ServerType AllowableServerTypes { get; }

        
        /// <summary>
        /// Sets the registration used to look up environment data such as the install date.
        /// </summary>
        void SetEnvironmentRegister(IEnvironmentRegistration register);
    }
}
