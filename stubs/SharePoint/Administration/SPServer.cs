// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPServer): a server of the farm.
using System;
using System.Linq;

namespace Microsoft.SharePoint.Administration
{
    public enum SPServerRole
    {
        Invalid,
        WebFrontEnd,
        Application,
        SingleServer
    }

    public class SPServer : SPPersistedObject
    {
        public SPServer(string name, SPServerRole role, SPFarm farm)
            : base(name, farm)
        {
            Role = role;
        }

        /// <summary>The farm's server whose name is this machine's name.</summary>
        public static SPServer Local
        {
            get { return SPFarm.Local.Servers.FirstOrDefault(s => string.Equals(s.Name, Environment.MachineName, StringComparison.OrdinalIgnoreCase)); }
        }

        public SPServerRole Role { get; private set; }

        public string DisplayName
        {
            get { return Name; }
        }
    }
}
