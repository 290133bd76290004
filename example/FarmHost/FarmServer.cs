using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web.Hosting;
using FenraTix.SP2013.Features.LoggingInstaller;
using FenraTix.SP2013.Licensing.ADMIN_Layouts.FenraTix;
using FenraTix.SharePoint2013.DeleteByView.Features.FarmRegistration;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace FarmHost
{
    /// <summary>
    /// The host inside the ASP.NET application's domain: builds the farm from the content file, listens on
    /// 127.0.0.1 and gives each request to ASP.NET in the site's context.
    /// </summary>
    public class FarmServer : MarshalByRefObject
    {
        private HttpListener listener;
        private SPContext context;

        /// <summary>
        /// Starts ASP.NET over this program's folder (the parts' Layouts at _layouts/15 beside it) and the host
        /// in it.
        /// </summary>
        public static FarmServer Start(string contentFile, int port)
        {
            string appRoot = Path.GetDirectoryName(new Uri(typeof(FarmServer).Assembly.CodeBase).LocalPath);
            // ASP.NET loads the application's assemblies, and compiles pages against them, from its bin folder.
            string bin = Path.Combine(appRoot, "bin");
            Directory.CreateDirectory(bin);
            foreach (string file in Directory.GetFiles(appRoot, "*.dll").Concat(Directory.GetFiles(appRoot, "*.exe")))
            {
                string copy = Path.Combine(bin, Path.GetFileName(file));
                if (File.GetLastWriteTimeUtc(copy) != File.GetLastWriteTimeUtc(file))
                    File.Copy(file, copy, true);
            }

            // The SharePoint root, whose Resources folder holds the parts' resource files, is this folder unless set.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SHAREPOINT_ROOT")))
                Environment.SetEnvironmentVariable("SHAREPOINT_ROOT", appRoot);
            FarmServer server = (FarmServer)ApplicationHost.CreateApplicationHost(typeof(FarmServer), "/", appRoot);
            server.Run(Path.GetFullPath(contentFile), port);
            return server;
        }

        public string Url { get; private set; }

        /// <summary>The pages to open, by what they show.</summary>
        public Dictionary<string, string> Pages { get; private set; }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Run(string contentFile, int port)
        {
            Url = "http://127.0.0.1:" + port;
            Pages = new Dictionary<string, string>();
            context = FarmContent.Load(contentFile, Url, Pages);

            // Deployment activates the farm features: the logging service, then the product's registration.
            SPFeatureReceiverProperties properties = new SPFeatureReceiverProperties(new SPFeature(new SPWebService(SPFarm.Local)));
            new LoggingInstallerEventReceiver().FeatureActivated(properties);
            FarmRegistrationEventReceiver registration = new FarmRegistrationEventReceiver();
            registration.FeatureActivated(properties);

            string licensing = Url + "/_layouts/15/FenraTix/SP2013/Licensing/";
            Pages["Licensing"] = licensing + "Licensing.aspx";
            Pages["Licensed servers"] = licensing + "AddLicenseToServers.aspx?cpi=" + ProductLicensingModel.ConvertProductNameToCleanId(registration.Product.Name);
            Pages["Script resources"] = Url + "/_layouts/15/ScriptResx.ashx?name=FenraTix.SP2013.Licensing&class=FT.Res";

            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext request;
                try { request = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(request));
            }
        }

        private void Serve(HttpListenerContext request)
        {
            try
            {
                SPContext.Current = context;
                new ListenerWorkerRequest(request).Process();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
        }
    }
}
