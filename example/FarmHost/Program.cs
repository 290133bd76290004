using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;

namespace FarmHost
{
    /// <summary>
    /// Hosts the parts' pages over the stand-in farm: FarmHost content-file [port]. The port comes from the
    /// command line, else from the Port setting.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: FarmHost content-file [port]");
                return 2;
            }
            int port = int.Parse(args.Length > 1 ? args[1] : ConfigurationManager.AppSettings["Port"]);
            FarmServer server = FarmServer.Start(args[0], port);
            Console.WriteLine("Serving " + server.Url);
            foreach (KeyValuePair<string, string> page in server.Pages)
                Console.WriteLine(page.Key + ": " + page.Value);
            Console.WriteLine("Press Ctrl+C to stop.");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
