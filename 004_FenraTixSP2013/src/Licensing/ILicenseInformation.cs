/*
 * Declares a product's license data: its key, the servers it covers and a server-count override
 * key.
 */
using System.Collections.Generic;

namespace FenraTix.SP2013.Licensing
{
    public interface ILicenseInformation
    {
        string LicenseKey { get; set; }

        List<IServerRep> LicensedServers { get; set; }

        string NumberOfLicensedServersOverrideKey { get; set; }
    }
}
