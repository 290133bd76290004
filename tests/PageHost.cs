using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using FarmHost;

namespace FenraTix.Tests
{
    /// <summary>
    /// The host example over its own copy of the sample content, and a client that posts a page's form back
    /// with its hidden fields, as a browser does.
    /// </summary>
    public sealed class PageHost : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "PageHost-" + Guid.NewGuid().ToString("N"));

        public PageHost()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-farm.xml"), ContentFile);
            Start();
        }

        public string ContentFile { get { return Path.Combine(dir, "sample-farm.xml"); } }

        public string StateFile { get { return ContentFile + ".state"; } }

        public FarmServer Server { get; private set; }

        public void Restart()
        {
            Server.Stop();
            Start();
        }

        void Start()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Server = FarmServer.Start(ContentFile, port);
        }

        /// <summary>Gets one of the host's pages by what it shows, or any address.</summary>
        public string Get(string page)
        {
            using (var client = new WebClient())
                return client.DownloadString(page.StartsWith("http:") ? page : Server.Pages[page]);
        }

        /// <summary>Posts the form of a page got before, with its hidden fields and the fields given (name, value, ...).</summary>
        public string Post(string page, string form, params string[] fields)
        {
            var values = new NameValueCollection();
            foreach (Match hidden in Regex.Matches(form, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                values[hidden.Groups[1].Value] = HttpUtility.HtmlDecode(hidden.Groups[2].Value);
            for (int i = 0; i < fields.Length; i += 2)
                values.Add(fields[i], fields[i + 1]);
            using (var client = new WebClient())
                return Encoding.UTF8.GetString(client.UploadValues(Server.Pages[page], values));
        }

        public void Dispose()
        {
            Server.Stop();
            Directory.Delete(dir, true);
        }
    }
}
