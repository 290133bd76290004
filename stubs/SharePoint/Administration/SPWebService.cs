// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPWebService): the farm's web service, parent of farm-scoped features.
namespace Microsoft.SharePoint.Administration
{
    public class SPWebService : SPPersistedObject
    {
        public SPWebService(SPFarm farm)
            : base("WSS_Administration", farm)
        {
        }
    }
}
