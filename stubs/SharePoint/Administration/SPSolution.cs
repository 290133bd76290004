// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPSolution): a solution deployed to the farm.
using System;

namespace Microsoft.SharePoint.Administration
{
    public class SPSolution : SPPersistedObject
    {
        public SPSolution(string name, Guid id, SPFarm farm)
            : base(name, farm, id)
        {
        }
    }
}
