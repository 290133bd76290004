using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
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
        public static SPContext Load(string contentFile, string url, Dictionary<string, string> pages)
        {
            XElement root = XDocument.Load(contentFile).Root;
            SPFarm farm = new SPFarm();
            // Set before anything else is built, so code that later reads SPFarm.Local sees this
            // farm.
            SPFarm.Local = farm;
            // A server with no name is this machine.
            foreach (XElement server in root.Elements("server"))
                farm.Servers.Add(new SPServer((string)server.Attribute("name") ?? Environment.MachineName, (SPServerRole)Enum.Parse(typeof(SPServerRole), (string)server.Attribute("role")), farm));
            foreach (XElement solution in root.Elements("solution"))
                farm.Solutions.Add(new SPSolution((string)solution.Attribute("name"), (Guid)solution.Attribute("id"), farm));

            // For "farm.xml" the state file is "farm.xml.state".
            string stateFile = contentFile + ".state";
            LoadProperties(farm.Properties, stateFile);
            // Attached after loading, so the load itself never writes; each Updated rewrites the
            // whole state file.
            farm.Updated += (sender, e) => SaveProperties(farm.Properties, stateFile);

            XElement siteContent = root.Element("site");
            XElement webContent = siteContent.Element("web");
            XElement user = webContent.Element("user");
            SPSite site = new SPSite((Guid)siteContent.Attribute("id"), url);
            if (siteContent.Attribute("maxItemsPerThrottledOperation") != null)
                site.WebApplication.MaxItemsPerThrottledOperation = (uint)siteContent.Attribute("maxItemsPerThrottledOperation");
            SPWeb web = new SPWeb(site, (Guid)webContent.Attribute("id"), url);
            web.CurrentUser = new SPUser((int)user.Attribute("id"))
            {
                Permissions = (SPBasePermissions)Enum.Parse(typeof(SPBasePermissions), (string)user.Attribute("permissions"))
            };
            foreach (XElement listContent in webContent.Elements("list"))
                LoadList(web, listContent, pages);
            return new SPContext(site, web);
        }

        private static void LoadList(SPWeb web, XElement content, Dictionary<string, string> pages)
        {
            SPList list = web.Lists[web.Lists.Add((string)content.Attribute("title"), "", SPListTemplateType.GenericList)];
            foreach (XElement field in content.Elements("field"))
                list.Fields.Add(new SPField(list.Fields, (string)field.Attribute("type"), (string)field.Attribute("name")));
            foreach (XElement itemContent in content.Elements("item"))
            {
                SPListItem item = list.Items.Add();
                foreach (XAttribute value in itemContent.Attributes())
                    item[value.Name.LocalName] = Value(list.Fields.GetFieldByInternalName(value.Name.LocalName).Type, value.Value);
            }
            foreach (XElement view in content.Elements("view"))
            {
                StringCollection fields = new StringCollection();
                // Names are not trimmed, so "Title, Amount" keeps a leading space on " Amount".
                fields.AddRange(((string)view.Attribute("fields")).Split(','));
                // The view's child elements form the query; the view has a row limit of 30, is
                // paged, is not made the default and is not personal.
                SPView added = list.Views.Add((string)view.Attribute("title"), fields, string.Concat(view.Elements()), 30, true, false, SPViewCollection.SPViewType.Html, false);
                // A view with the same list and title replaces the earlier entry. TrimEnd stops a
                // root web from giving "//" before the view URL.
                pages["Delete By View: " + list.Title + " / " + added.Title] = web.Url + "/_layouts/15/FenraTix/SharePoint2013/DeleteByView/DeleteByView.aspx?listid=" + list.ID
                    + "&viewid=" + added.ID + "&source=" + Uri.EscapeDataString(web.ServerRelativeUrl.TrimEnd('/') + "/" + added.Url);
            }
        }

        /// <summary>An item's value as its field's type holds it.</summary>
        private static object Value(SPFieldType type, string text)
        {
            switch (type)
            {
                case SPFieldType.Integer:
                    // Invariant culture makes "1.5" and dates parse the same on any machine; other
                    // field types keep the raw text.
                    return int.Parse(text, CultureInfo.InvariantCulture);
                case SPFieldType.Number:
                    return double.Parse(text, CultureInfo.InvariantCulture);
                case SPFieldType.DateTime:
                    return DateTime.Parse(text, CultureInfo.InvariantCulture);
                case SPFieldType.Boolean:
                    return bool.Parse(text);
                default:
                    return text;
            }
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
            // Keys are sorted so the file's order is stable. Keys must be strings, and a null
            // value throws at GetType.
            new XElement("properties", properties.Keys.Cast<string>().OrderBy(k => k).Select(k => new XElement("property",
                new XAttribute("key", k), new XAttribute("type", properties[k].GetType().FullName), properties[k]))).Save(stateFile);
        }
    }
}
