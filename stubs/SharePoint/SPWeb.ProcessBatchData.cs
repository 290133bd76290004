// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPWeb.ProcessBatchData): a batch of list methods run on the web.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Microsoft.SharePoint
{
    public partial class SPWeb
    {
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
    }
}
