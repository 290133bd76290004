// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPWeb): a web of the in-memory farm.
using System;
using System.Globalization;

namespace Microsoft.SharePoint
{
    public partial class SPWeb : IDisposable
    {
        /// <summary>Creates a web at the absolute url in the site collection.</summary>
        public SPWeb(SPSite site, Guid id, string url)
        {
            Site = site;
            ID = id;
            Url = url.TrimEnd('/');
            Lists = new SPListCollection(this);
            Locale = new CultureInfo("en-US");
            site.AddWeb(this);
        }

        public SPSite Site { get; private set; }

        public Guid ID { get; private set; }

        public string Url { get; private set; }

        public string ServerRelativeUrl
        {
            get { return new Uri(Url).AbsolutePath; }
        }

        public SPListCollection Lists { get; private set; }

        public CultureInfo Locale { get; set; }

        /// <summary>The user of the request being served; the host sets it.</summary>
        public SPUser CurrentUser { get; set; }

        public bool AllowUnsafeUpdates { get; set; }

        public void Dispose()
        {
        }
    }
}
