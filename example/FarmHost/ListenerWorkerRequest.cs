using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace FarmHost
{
    /// <summary>
    /// One request from the HttpListener given to ASP.NET: passes the verb, headers and body in, and sends the
    /// status, headers and body back.
    /// </summary>
    public class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly byte[] body;
        private readonly ManualResetEvent done = new ManualResetEvent(false);

        /// <summary>
        /// The path comes from the overrides below, so no page is given. The query is passed
        /// without its '?', and output goes through the Send overrides rather than a writer.
        /// </summary>
        public ListenerWorkerRequest(HttpListenerContext context)
            : base("", context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            this.context = context;
            using (MemoryStream ms = new MemoryStream())
            {
                // The whole body is read before ASP.NET runs, so IsEntireEntityBodyIsPreloaded can
                // say true and no further read is asked for.
                context.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
        }

        /// <summary>Gives the request to ASP.NET and waits until it is answered.</summary>
        public void Process()
        {
            HttpRuntime.ProcessRequest(this);
            // ProcessRequest can return before the page is done, so this waits for EndOfRequest.
            done.WaitOne();
        }

        public override string GetHttpVerbName() { return context.Request.HttpMethod; }

        // HTTP/1.0 keeps ASP.NET from chunking the body itself; the listener does it.
        public override string GetHttpVersion() { return "HTTP/1.0"; }

        public override string GetRawUrl() { return context.Request.RawUrl; }

        public override string GetUriPath() { return context.Request.Url.LocalPath; }

        /// <summary>
        /// PathInfo is always empty, so the file path is the whole URI path.
        /// </summary>
        public override string GetFilePath() { return GetUriPath(); }

        public override string GetPathInfo() { return ""; }

        public override string GetFilePathTranslated()
        {
            // The slash is trimmed because Path.Combine takes a rooted second part as the whole
            // path. /_layouts/15/a.aspx maps to _layouts/15/a.aspx under the application folder.
            return Path.Combine(HttpRuntime.AppDomainAppPath, GetUriPath().TrimStart('/'));
        }

        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }

        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            // Only names outside ASP.NET's known list, since GetKnownRequestHeader already serves
            // those.
            return context.Request.Headers.AllKeys.Where(k => GetKnownRequestHeaderIndex(k) < 0)
                .Select(k => new[] { k, context.Request.Headers[k] }).ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return body; }

        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // The listener writes the length and framing headers itself. Content-Length and
            // Content-Type therefore go through its properties, and the connection headers are
            // dropped.
            if (name == "Content-Length")
                context.Response.ContentLength64 = long.Parse(value);
            else if (name == "Content-Type")
                context.Response.ContentType = value;
            else if (name != "Transfer-Encoding" && name != "Connection" && name != "Keep-Alive")
                context.Response.AddHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            context.Response.OutputStream.Write(data, 0, length);
        }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            byte[] data = File.ReadAllBytes(filename);
            // A negative length means up to the end: a 100-byte file read from offset 10 sends 90
            // bytes.
            if (length < 0)
                length = data.Length - offset;
            context.Response.OutputStream.Write(data, (int)offset, (int)length);
        }

        public override void FlushResponse(bool finalFlush)
        {
            context.Response.OutputStream.Flush();
        }

        public override void EndOfRequest()
        {
            // done is set even if Close throws, so Process never waits forever.
            try { context.Response.Close(); }
            finally { done.Set(); }
        }
    }
}
