// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPSite): a site collection of the in-memory farm.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint
{
    public class SPSite : IDisposable
    {
        private static readonly Dictionary<Guid, SPSite> collections = new Dictionary<Guid, SPSite>();

        private readonly List<SPWeb> webs;

        /// <summary>Creates a site collection at url in the farm; the first web made in it is its root web.</summary>
        public SPSite(Guid id, string url)
        {
            ID = id;
            Url = url.TrimEnd('/');
            webs = new List<SPWeb>();
            SystemAccount = new SPUser(1073741823) { Permissions = SPBasePermissions.FullMask };
            WebApplication = new SPWebApplication();
            lock (collections)
                collections[id] = this;
        }

        /// <summary>Opens the site collection with this id through the given zone.</summary>
        public SPSite(Guid id, SPUrlZone zone)
            : this(id, zone, null)
        {
        }

        /// <summary>
        /// Opens the site collection with this id. Every handle shares the collection's webs and web
        /// application, so a web reports its CurrentUser whichever token opened it.
        /// </summary>
        public SPSite(Guid id, SPUrlZone zone, SPUserToken userToken)
        {
            SPSite site;
            lock (collections)
                if (!collections.TryGetValue(id, out site))
                    throw new FileNotFoundException(string.Format("There is no site collection with id {0}.", id));
            ID = id;
            Url = site.Url;
            Zone = zone;
            webs = site.webs;
            SystemAccount = site.SystemAccount;
            WebApplication = site.WebApplication;
        }

        public Guid ID { get; private set; }

        public string Url { get; private set; }

        public SPUrlZone Zone { get; private set; }

        public SPUser SystemAccount { get; private set; }

        /// <summary>The web application the site collection belongs to.</summary>
        public SPWebApplication WebApplication { get; private set; }

        public SPWeb RootWeb
        {
            get { return webs.Count == 0 ? null : webs[0]; }
        }

        public SPWeb OpenWeb(Guid gWebId)
        {
            SPWeb web = webs.Find(w => w.ID == gWebId);
            if (web == null)
                throw new FileNotFoundException(string.Format("There is no web with id {0} in the site collection {1}.", gWebId, Url));
            return web;
        }

        internal void AddWeb(SPWeb web)
        {
            webs.Add(web);
        }

        public void Dispose()
        {
        }
    }
}
