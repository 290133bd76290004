// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Administration.SPWebApplication): the web application a site collection belongs to.
namespace Microsoft.SharePoint.Administration
{
    public class SPWebApplication
    {
        public SPWebApplication()
        {
            MaxItemsPerThrottledOperation = 5000;
        }

        /// <summary>The list view threshold: how many items one query may read.</summary>
        public uint MaxItemsPerThrottledOperation { get; set; }
    }
}
