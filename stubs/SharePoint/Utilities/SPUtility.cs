// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.Utilities.SPUtility): only the members the parts call.
// The SharePoint root (the "15" folder that holds Resources, TEMPLATE and the rest) is the folder named by the
// environment variable SHAREPOINT_ROOT; its Resources subfolder holds the farm's .resx files
// (e.g. SHAREPOINT_ROOT=005_FenraTixSP2013Licensing/src, whose Resources folder a solution deploys there).
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Microsoft.SharePoint.Utilities
{
    public static class SPUtility
    {
        private const string ResourcesPrefix = "$Resources:";

        /// <summary>Writes a date as ISO 8601 text, as SharePoint's CAML expects it (yyyy-MM-ddTHH:mm:ssZ).</summary>
        public static string CreateISO8601DateTimeFromSystemDateTime(DateTime dtValue)
        {
            return dtValue.ToString("yyyy-MM-dd\\THH:mm:ss\\Z", CultureInfo.InvariantCulture);
        }

        /// <summary>The full path of a folder or file under the SharePoint root (SHAREPOINT_ROOT).</summary>
        public static string GetVersionedGenericSetupPath(string path, int desiredVersion)
        {
            string root = Environment.GetEnvironmentVariable("SHAREPOINT_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                throw new InvalidOperationException("SHAREPOINT_ROOT does not name the SharePoint root folder.");
            }
            return Path.Combine(Path.GetFullPath(root), path);
        }

        /// <summary>
        /// Resolves "$Resources:key" from defaultResourceFile in the resources folder, the language's file
        /// (file.en-US.resx) before the neutral one (file.resx). Any other text, or a key that no file holds, is
        /// given back as it is.
        /// </summary>
        public static string GetLocalizedString(string source, string defaultResourceFile, uint language)
        {
            if (source == null || !source.StartsWith(ResourcesPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return source;
            }
            string key = source.Substring(ResourcesPrefix.Length);
            string file = defaultResourceFile;
            string folder = GetVersionedGenericSetupPath("Resources", 15);
            string culture = new CultureInfo((int)language).Name;
            string[] names = culture.Length == 0 ? new[] { file + ".resx" } : new[] { file + "." + culture + ".resx", file + ".resx" };
            foreach (string name in names)
            {
                string path = Path.Combine(folder, name);
                if (!File.Exists(path))
                {
                    continue;
                }
                XmlDocument resx = new XmlDocument();
                resx.Load(path);
                foreach (XmlElement data in resx.SelectNodes("/root/data"))
                {
                    XmlNode value = data.SelectSingleNode("value");
                    if (data.GetAttribute("name") == key && value != null)
                    {
                        return value.InnerText;
                    }
                }
            }
            return source;
        }
    }
}
