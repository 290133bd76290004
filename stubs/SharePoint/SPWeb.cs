// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPWeb): a web of the in-memory farm.
using System;

namespace Microsoft.SharePoint
{
    public class SPWeb : IDisposable
    {
        public SPWeb(SPSite site, Guid id, string url)
        {
            Site = site;
            ID = id;
            Url = url;
        }

        public SPSite Site { get; private set; }

        public Guid ID { get; private set; }

        public string Url { get; private set; }

        public void Dispose()
        {
        }
    }
}
