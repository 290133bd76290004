// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPWeb): a web of the in-memory farm, and the batches of list methods run on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Microsoft.SharePoint
{
    public class SPWeb : IDisposable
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

        /// <summary>
        /// Runs a batch of methods; each Delete method takes the item it names out of its list, and what it
        /// deleted is written to the console.
        /// </summary>
        public void ProcessBatchData(string strBatchData)
        {
            // The batch's ows: prefix has no namespace declaration, so it is read without namespaces.
            XmlDocument batch = new XmlDocument();
            batch.Load(new XmlTextReader(new StringReader(strBatchData)) { Namespaces = false });
            foreach (XmlElement method in batch.DocumentElement.SelectNodes("Method"))
            {
                Dictionary<string, string> vars = method.SelectNodes("SetVar").Cast<XmlElement>().ToDictionary(v => v.GetAttribute("Name"), v => v.InnerText);
                if (vars["Cmd"] != "Delete")
                    continue;
                SPList list = Lists[new Guid(method.SelectSingleNode("SetList").InnerText)];
                int id = int.Parse(vars["ID"]);
                int removed = list.AllItems.RemoveAll(i => i.ID == id);
                Console.WriteLine(removed == 1 ? "Deleted item {0} from the list {1}." : "No item {0} in the list {1} to delete.", id, list.Title);
            }
        }

        public void Dispose()
        {
        }
    }
}
