using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace FarmHost
{
    /// <summary>Builds the stand-in farm from a content file and keeps its property bag in a state file beside it.</summary>
    public static class FarmContent
    {
        public static SPContext Load(string contentFile, string url)
        {
            XElement root = XDocument.Load(contentFile).Root;
            SPFarm farm = new SPFarm();
            SPFarm.Local = farm;
            // A server with no name is this machine.
            foreach (XElement server in root.Elements("server"))
                farm.Servers.Add(new SPServer((string)server.Attribute("name") ?? Environment.MachineName, (SPServerRole)Enum.Parse(typeof(SPServerRole), (string)server.Attribute("role")), farm));
            foreach (XElement solution in root.Elements("solution"))
                farm.Solutions.Add(new SPSolution((string)solution.Attribute("name"), (Guid)solution.Attribute("id"), farm));

            string stateFile = contentFile + ".state";
            LoadProperties(farm.Properties, stateFile);
            farm.Updated += (sender, e) => SaveProperties(farm.Properties, stateFile);
            return null;
        }

        private static void LoadProperties(Hashtable properties, string stateFile)
        {
            if (!File.Exists(stateFile))
                return;
            foreach (XElement p in XDocument.Load(stateFile).Root.Elements("property"))
                properties[(string)p.Attribute("key")] = Convert.ChangeType(p.Value, Type.GetType((string)p.Attribute("type")), CultureInfo.InvariantCulture);
        }

        private static void SaveProperties(Hashtable properties, string stateFile)
        {
            new XElement("properties", properties.Keys.Cast<string>().OrderBy(k => k).Select(k => new XElement("property",
                new XAttribute("key", k), new XAttribute("type", properties[k].GetType().FullName), properties[k]))).Save(stateFile);
        }
    }
}
