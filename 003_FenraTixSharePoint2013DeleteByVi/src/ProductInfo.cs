/*
 * Describes the Delete By View product to the licensing library through fixed overrides:
 * identifiers, name, version, allowed server roles, server count, trial length, and whether a
 * licence is required.
 */
using FenraTix.SP2013.Licensing;
using System;

namespace FenraTix.SharePoint2013.DeleteByView
{
    [Serializable]
    public class ProductInfo : OnPremProduct
    {
        public override Guid ID
        {
            get { return new Guid("{9230157E-41BD-423D-A3B5-2F5C14BEEABF}"); }
        }

        public override Guid SolutionId
        {
            get { return new Guid("56559df3-f87b-4398-b7af-bb4cd2440faf"); }
        }

        public override string Name
        {
            get { return "Delete By View"; }
        }

        public override ServerType AllowableServerTypes
        {
            // The two flags are combined so that both application and web front-end servers are
            // allowed.
            get { return ServerType.Application | ServerType.WFE; }
        }

        public override int NumberOfServers
        {
            get { return 1; }
        }

        /// <summary>
        /// The delete page checks this product through the licence checker before each run.
        /// </summary>
        public override bool RequiresLicense
        {
            get { return true; }
        }

        public override int TrialDays
        {
            get { return 15; }
        }

        public override string Version
        {
            get { return "1.0.0.0"; }
        }
    }
}
