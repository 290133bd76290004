// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPSite): a site collection of the in-memory farm.
using System;

namespace Microsoft.SharePoint
{
    public class SPSite : IDisposable
    {
        public SPSite(Guid id, string url)
        {
            ID = id;
            Url = url;
        }

        public Guid ID { get; private set; }

        public string Url { get; private set; }

        public void Dispose()
        {
        }
    }
}
