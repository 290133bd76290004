namespace FenraTix.SP2013.Localization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Web;
    using System.Xml;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;

    /// <summary>
    /// A resource file of the farm's resources folder: whether it exists, when it was written and its strings.
    /// </summary>
    public class ResxInfo
    {
        private ResxInfo()
        {
            TokenValues = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets a value indicating whether the resource file was found.
        /// </summary>
        public bool FileExists { get; private set; }

        /// <summary>
        /// Gets the time the file was last written (UTC, whole seconds).
        /// </summary>
        public DateTime LastModified { get; private set; }

        /// <summary>
        /// Gets the name/value pairs of the file's data elements.
        /// </summary>
        public IDictionary<string, string> TokenValues { get; private set; }

        /// <summary>
        /// Finds the resource file in the farm's resources folder: the file of the request's UI culture
        /// (name.en-US.resx) first, then the neutral one (name.resx).
        /// </summary>
        /// <param name="web">The web of the request.</param>
        /// <param name="context">The HTTP context.</param>
        /// <param name="name">The resource file name, without culture and extension.</param>
        /// <returns>ResxInfo.</returns>
        public static ResxInfo GetResxInfo(SPWeb web, HttpContext context, string name)
        {
            ResxInfo info = new ResxInfo();
            // A name that holds a folder names no file of the resources folder.
            if (Path.GetFileName(name) != name)
            {
                return info;
            }
            // SharePoint sets the thread's UI culture for each request.
            string folder = SPUtility.GetVersionedGenericSetupPath("Resources", 15);
            string culture = Thread.CurrentThread.CurrentUICulture.Name;
            string path = Path.Combine(folder, name + "." + culture + ".resx");
            if (culture.Length == 0 || !File.Exists(path))
            {
                path = Path.Combine(folder, name + ".resx");
            }
            if (!File.Exists(path))
            {
                return info;
            }
            info.FileExists = true;
            // HTTP dates carry whole seconds; cut to the second, the Last-Modified sent comes back equal in
            // If-Modified-Since.
            long ticks = File.GetLastWriteTimeUtc(path).Ticks;
            info.LastModified = new DateTime(ticks - (ticks % TimeSpan.TicksPerSecond), DateTimeKind.Utc);
            XmlDocument resx = new XmlDocument();
            resx.Load(path);
            foreach (XmlElement data in resx.SelectNodes("/root/data"))
            {
                XmlNode value = data.SelectSingleNode("value");
                if (value != null)
                {
                    info.TokenValues[data.GetAttribute("name")] = value.InnerText;
                }
            }
            return info;
        }
    }
}
