using System;
using FenraTix.SP2013.AppArch.SharePoint;

namespace FenraTix.SP2013
{
    ///<summary>Constants used by the framework and application adoptors that user the framework.</summary>
    public static class Constants
    {
        /// <summary>
        /// Keys for web property bags. Changing a value orphans properties already stored under the
        /// old key.
        /// </summary>
        public struct FeaturePropertyIds
        {
            ///<summary>Website property key name stored the product designation.</summary>
            public static string ProductDesignation = "FenraTix.SP2013.ProductDesignation";

            public static string Version = "FenraTix.SP.Version";
        }

        public struct PersistedObjects
        {
            /// <summary>
            /// Fixed identity of the persisted license store; it must stay stable across
            /// deployments to find existing data.
            /// </summary>
            public static readonly Guid LicenseStore = new Guid("9bf326ea-92eb-49d8-817a-7b31e93b1466");
        }
    }
}
