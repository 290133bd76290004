// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPSite.WebApplication): the web application of a site collection.
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public partial class SPSite
    {
        private SPWebApplication webApplication;

        /// <summary>The web application the site collection belongs to, the same for every handle opened on it.</summary>
        public SPWebApplication WebApplication
        {
            get
            {
                SPSite site;
                lock (collections)
                    site = collections[ID];
                if (site.webApplication == null)
                    site.webApplication = new SPWebApplication();
                return site.webApplication;
            }
        }
    }
}
