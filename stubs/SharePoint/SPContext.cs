// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPContext): the context of the current request.
namespace Microsoft.SharePoint
{
    public class SPContext
    {
        /// <summary>The context of the request being served; the host sets it for each request.</summary>
        public static SPContext Current { get; set; }

        public SPContext(SPSite site, SPWeb web)
        {
            Site = site;
            Web = web;
        }

        public SPSite Site { get; private set; }

        public SPWeb Web { get; private set; }
    }
}
