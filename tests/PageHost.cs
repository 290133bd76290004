using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace FenraTix.Tests
{
    /// <summary>
    /// The host example started as the README starts it, over its own copy of the sample content, and a client
    /// that posts a page's form back with its hidden fields, as a browser does.
    /// </summary>
    public sealed class PageHost : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "PageHost-" + Guid.NewGuid().ToString("N"));
        Process host;

        public PageHost()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-farm.xml"), ContentFile);
            Start();
        }

        public string ContentFile { get { return Path.Combine(dir, "sample-farm.xml"); } }

        public string StateFile { get { return ContentFile + ".state"; } }

        /// <summary>The pages the host printed, by what they show.</summary>
        public Dictionary<string, string> Pages { get; private set; }

        readonly StringBuilder output = new StringBuilder();

        /// <summary>All that the host printed: its pages, the log's traces and events, the items deleted.</summary>
        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public void Restart()
        {
            Stop();
            Start();
        }

        void Start()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            var pages = new Dictionary<string, string>();
            var ready = new ManualResetEvent(false);
            host = new Process
            {
                StartInfo = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FarmHost.exe"), ContentFile, port))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                }
            };
            host.OutputDataReceived += (sender, e) =>
            {
                lock (output) output.AppendLine(e.Data);
                Match page = Regex.Match(e.Data ?? "", "^(.+): (http://.+)$");
                if (page.Success)
                    pages[page.Groups[1].Value] = page.Groups[2].Value;
                else if (e.Data == null || e.Data.StartsWith("Press Ctrl+C"))
                    ready.Set();
            };
            host.Start();
            host.BeginOutputReadLine();
            ready.WaitOne(TimeSpan.FromSeconds(60));
            Pages = pages;
        }

        void Stop()
        {
            host.Kill();
            host.WaitForExit();
        }

        /// <summary>Gets one of the host's pages by what it shows, or any address.</summary>
        public string Get(string page)
        {
            using (var client = new WebClient())
                return client.DownloadString(page.StartsWith("http:") ? page : Pages[page]);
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
                return Encoding.UTF8.GetString(client.UploadValues(Pages[page], values));
        }

        public void Dispose()
        {
            Stop();
            Directory.Delete(dir, true);
        }
    }
}
