using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using FenraTix.SP2013.Localization;
using Microsoft.SharePoint;
using Xunit;

namespace FenraTix.Tests
{
    public class LocalizationTests
    {
        const string Resx = "FenraTix.SP2013.Licensing";

        // 005's src folder is laid out like the SharePoint root: its Resources folder holds the .resx.
        static readonly string Root = FindRoot();

        public LocalizationTests()
        {
            // Runs before every test. One test points SHAREPOINT_ROOT at a temporary folder, so
            // the variable is set again here each time.
            Environment.SetEnvironmentVariable("SHAREPOINT_ROOT", Root);
            var site = new SPSite(Guid.NewGuid(), "http://localhost");
            SPContext.Current = new SPContext(site, new SPWeb(site, Guid.NewGuid(), "http://localhost"));
        }

        static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd makes GetDirectoryName return the parent: with a trailing separator it would
            // return the same folder.
            while (!File.Exists(Path.Combine(dir, "FenraTix.sln")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(dir, "005_FenraTixSP2013Licensing", "src");
        }

        // A real HttpContext over a worker request, as the host makes one, but with no pipeline: Mono's
        // Response.End aborts the thread only inside one and just returns here, so the handler's own
        // returns after each SendResponse decide what is sent.
        class Request : SimpleWorkerRequest
        {
            readonly string ifModifiedSince;

            public Request(string query, string ifModifiedSince, TextWriter output)
                : base("ScriptResx.ashx", query, output)
            {
                this.ifModifiedSince = ifModifiedSince;
            }

            public override string GetKnownRequestHeader(int index)
            {
                // Only If-Modified-Since is supplied; every other header keeps the base behaviour.
                return index == HeaderIfModifiedSince ? ifModifiedSince : base.GetKnownRequestHeader(index);
            }
        }

        static (int Status, string Body) Run(string query, string ifModifiedSince = null)
        {
            var output = new StringWriter();
            var context = new HttpContext(new Request(query, ifModifiedSince, output));
            new ScriptResx().ProcessRequest(context);
            // Flush pushes the buffered response into the writer before it is read.
            context.Response.Flush();
            return (context.Response.StatusCode, output.ToString());
        }

        [Fact]
        public void ScriptResxWritesTheFileAsAScriptObject()
        {
            // The name is the .resx file name without extension; class names the script object to
            // fill.
            var r = Run("name=" + Resx + "&class=FT.Res");

            Assert.Equal(200, r.Status);
            // A dotted class name first ensures its namespace. A name without a dot is declared
            // with var, as in the culture test.
            Assert.StartsWith("_EnsureJSNamespace('FT');" + Environment.NewLine + "FT.Res={", r.Body);
            Assert.Contains("Licensing_InvalidLicenseKey:'The licence key is not valid.'", r.Body);
            Assert.Contains("Licensing_CALicensingGroup_Title:'Product Licensing'", r.Body);
        }

        [Fact]
        public void GetSPStringReadsTheResourceFile()
        {
            Assert.Equal("The licence key is not valid.", LocalizationHelper.GetSPString("Licensing_InvalidLicenseKey", Resx));
        }

        [Theory]
        [InlineData("class=FT.Res", null, 404, "")]
        [InlineData("name=Missing&class=FT.Res", null, 404, "")]
        [InlineData("name=../Resources/" + Resx + "&class=FT.Res", null, 404, "")]
        [InlineData("name=" + Resx, null, 500, "Class name must be provided")]
        [InlineData("name=" + Resx + "&class=FT..Res", null, 500, "Class name is invalid")]
        [InlineData("name=" + Resx + "&class=FT.Res;alert(1)", null, 500, "Class name is invalid")]
        [InlineData("name=" + Resx + "&class=1FT", null, 500, "Class name is invalid")]
        // If-Modified-Since as seconds from the file's write time (HTTP dates carry whole seconds).
        [InlineData("name=" + Resx + "&class=FT.Res", 0, 304, "")]
        [InlineData("name=" + Resx + "&class=FT.Res", 60, 304, "")]
        [InlineData("name=" + Resx + "&class=FT.Res", -60, 200, null)]
        [InlineData("name=" + Resx + "&class=FT.Res", null, 200, null)]
        public void ScriptResxErrorAndCachePaths(string query, int? sinceFileSeconds, int status, string body)
        {
            string since = null;
            if (sinceFileSeconds.HasValue)
            {
                var written = File.GetLastWriteTimeUtc(Path.Combine(Root, "Resources", Resx + ".resx"));
                // The "R" format is RFC 1123 and has whole seconds only. A date at or after the
                // file's write time gives 304; one 60 seconds earlier gives the full body.
                since = written.AddSeconds(sinceFileSeconds.Value).ToString("R", CultureInfo.InvariantCulture);
            }

            var r = Run(query, since);

            // A missing name, a missing file or a path with ".." gives 404 and an empty body. A
            // missing class name, or one that is not a dotted identifier, gives 500 with a
            // message.
            Assert.Equal(status, r.Status);
            if (body != null)
                Assert.Equal(body, r.Body);
            else
                Assert.Contains("FT.Res={", r.Body);
        }

        // The culture's file is read before the neutral one, by the handler and by GetSPString alike.
        [Theory]
        [InlineData("fr-FR", "Bonjour")]
        [InlineData("de-DE", "Hello")]
        public void TheCulturesFileComesFirst(string culture, string expected)
        {
            var root = Path.Combine(Path.GetTempPath(), "LocalizationTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Resources"));
            const string data = "<root><data name=\"Greeting\"><value>{0}</value></data></root>";
            File.WriteAllText(Path.Combine(root, "Resources", "T.resx"), string.Format(data, "Hello"));
            File.WriteAllText(Path.Combine(root, "Resources", "T.fr-FR.resx"), string.Format(data, "Bonjour"));
            Environment.SetEnvironmentVariable("SHAREPOINT_ROOT", root);
            var ui = Thread.CurrentThread.CurrentUICulture;
            // The UI culture picks the file. de-DE has no file of its own and falls back to the
            // neutral one.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            try
            {
                Assert.Contains("var Res={Greeting:'" + expected + "'};", Run("name=T&class=Res").Body);
                Assert.Equal(expected, LocalizationHelper.GetSPString("Greeting", "T"));
            }
            finally
            {
                // The culture is restored here; SHAREPOINT_ROOT is set again by the next test's
                // constructor.
                Thread.CurrentThread.CurrentUICulture = ui;
                Directory.Delete(root, true);
            }
        }
    }
}
