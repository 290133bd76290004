/*
 * Serves a resource file to the browser as a JavaScript object. The request names the resx file
 * and a JavaScript class name, and the script assigns each key/value token of the file to a
 * property of that object. Checks run in order: a missing file name gives 404, a missing or
 * malformed class name 500, and a file that does not exist 404. Then caching headers are set from
 * the file's last-modified time, and a conditional request may get 304 before any script is built.
 * Every early exit goes through SendResponse, which ends the response.
 */
namespace FenraTix.SP2013.Localization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Web;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;

    [Guid("425c924d-9966-4153-b06a-69be1cc24ace")]
    public class ScriptResx : IHttpHandler
    {
        private const string ResxName = "name";
        private const string ClassName = "class";

        /// <summary>
        /// Gets a value indicating whether another request can use the <see cref="T:System.Web.IHttpHandler" /> instance.
        /// </summary>
        public bool IsReusable
        {
            // Returning false makes ASP.NET create a new handler for each request instead of
            // reusing this one.
            get { return false; }
        }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="context">The HTTP context.</param>
        public void ProcessRequest(HttpContext context)
        {
            string resxName = context.Request.QueryString[ResxName];
            string jsClassName = context.Request.QueryString[ClassName];
            if (string.IsNullOrEmpty(resxName))
            {
                SendResponse(context, 404, null, null);
                return;
            }
            if (string.IsNullOrEmpty(jsClassName))
            {
                SendResponse(context, 500, "Class name must be provided", null);
                return;
            }
            // The class name is written into the script as code, not as a string, so only a dotted
            // chain of identifiers is accepted: "My.Res" passes, while "My..Res" and "1Res" are
            // rejected.
            if (!IsValidClassName(jsClassName))
            {
                SendResponse(context, 500, "Class name is invalid", null);
                return;
            }
            // The file is looked up through the current SharePoint web, so the handler needs
            // SPContext.Current to be available.
            ResxInfo resxInfo = ResxInfo.GetResxInfo(SPContext.Current.Web, context, resxName);
            if (!resxInfo.FileExists)
            {
                SendResponse(context, 404, null, null);
                return;
            }
            // Browsers and proxies may cache the script publicly for a year, with the file's
            // last-modified time as its validator.
            context.Response.Cache.SetCacheability(HttpCacheability.Public);
            context.Response.Cache.SetMaxAge(TimeSpan.FromDays(365.0));
            context.Response.Cache.SetLastModified(resxInfo.LastModified);
            // A conditional request for a file that has not changed since the client's copy gets
            // an empty 304, and no script is built.
            if (ShouldSend304(context, resxInfo.LastModified))
            {
                SendResponse(context, 304, null, null);
                return;
            }
            context.Response.ContentType = "application/x-javascript";
            context.Response.Write(BuildJSScriptOutput(resxInfo.TokenValues, jsClassName));
        }

        /// <summary>
        /// Builds the JS script output.
        /// </summary>
        /// <param name="tokenValues">The token values.</param>
        /// <param name="javascriptClassName">Name of the javascript class.</param>
        /// <returns>System.String.</returns>
        private static string BuildJSScriptOutput(IEnumerable<KeyValuePair<string, string>> tokenValues, string javascriptClassName)
        {
            StringBuilder builder = new StringBuilder();
            // With no tokens, only the script-loaded notification is written, so the named object
            // is never declared.
            if ((tokenValues != null) && tokenValues.Any())
            {
                if (javascriptClassName.Contains("."))
                {
                    // Example: "A.B.Res" ensures the namespace "A.B" and then assigns
                    // A.B.Res={...}; a name with no dot is declared with var.
                    builder.AppendFormat("_EnsureJSNamespace('{0}');", javascriptClassName.Substring(0, javascriptClassName.LastIndexOf('.')));
                    builder.AppendLine();
                    builder.AppendFormat("{0}={{", javascriptClassName);
                }
                else
                {
                    builder.AppendFormat("var {0}={{", javascriptClassName);
                }
                // Values are encoded as JavaScript string literals inside single quotes, while
                // keys are written unquoted, so a token Title=Hello becomes Title:'Hello'.
                builder.Append(EnumerableToString(from kvpair in tokenValues select string.Format(CultureInfo.InvariantCulture, "{0}:'{1}'", new object[] { kvpair.Key, SPHttpUtility.EcmaScriptStringLiteralEncode(kvpair.Value) }), ","));
                builder.AppendLine("};");
            }
            // notifyScriptLoaded is called only if the page has the ASP.NET AJAX Sys.Application
            // object.
            builder.AppendLine("if (typeof(Sys)!='undefined' && Sys && Sys.Application) { Sys.Application.notifyScriptLoaded(); }");
            return builder.ToString();
        }

        /// <summary>
        /// Determines whether the class name is a dotted chain of JavaScript identifiers.
        /// </summary>
        /// <param name="className">The class name.</param>
        /// <returns><c>true</c> if the class name is well formed; otherwise, <c>false</c>.</returns>
        private static bool IsValidClassName(string className)
        {
            if (string.IsNullOrEmpty(className))
            {
                return false;
            }
            foreach (string part in className.Split('.'))
            {
                // An empty part, which comes from a leading, trailing or doubled dot, fails, and
                // so does a part starting with a digit.
                if (part.Length == 0 || char.IsDigit(part[0]))
                {
                    return false;
                }
                foreach (char c in part)
                {
                    // Allowed characters are letters and digits as char defines them (including
                    // non-ASCII ones), plus underscore and dollar sign.
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '$')
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Converts the enumerable to string.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumerable">The enumerable.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.ArgumentNullException">separator</exception>
        private static string EnumerableToString<T>(IEnumerable<T> enumerable, string separator)
        {
            // A null sequence gives an empty string; null items and items with empty text are
            // skipped, so no empty entries appear between separators.
            if (enumerable != null)
            {
                if (separator == null)
                {
                    throw new ArgumentNullException("separator");
                }
                StringBuilder builder = new StringBuilder();
                foreach (T item in enumerable)
                {
                    if (item != null)
                    {
                        string text = item.ToString();
                        if (!string.IsNullOrEmpty(text))
                        {
                            builder.Append(text);
                            builder.Append(separator);
                        }
                    }
                }
                if (builder.Length != 0)
                {
                    // Every kept item adds a trailing separator, so the last one is cut off: items
                    // "a" and "b" with "," build "a,b," and return "a,b".
                    return builder.Remove(builder.Length - separator.Length, separator.Length).ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends the response.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="code">The code.</param>
        /// <param name="body">The body.</param>
        /// <param name="contentType">Type of the content.</param>
        private static void SendResponse(HttpContext context, int code, string body, string contentType)
        {
            if (!string.IsNullOrEmpty(contentType))
            {
                context.Response.ContentType = contentType;
            }
            // Any error recorded for the request is dropped before the status code is set; the
            // content type changes only if one is given.
            context.ClearError();
            context.Response.StatusCode = code;
            context.Response.Clear();
            if (!string.IsNullOrEmpty(body))
            {
                context.Response.Write(body);
            }
            // Response.End stops request processing by throwing ThreadAbortException, so code
            // after a SendResponse call does not run.
            context.Response.End();
        }

        /// <summary>
        /// Determines whether [should send304] [the specified context].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="lastModified">The last modified.</param>
        /// <returns><c>true</c> if [should send304] [the specified context]; otherwise, <c>false</c>.</returns>
        private static bool ShouldSend304(HttpContext context, DateTime lastModified)
        {
            DateTime time;
            string ifModifiedSince = context.Request.Headers["If-Modified-Since"];
            // A missing or unparsable header never gives 304. Otherwise the header is read as UTC,
            // and 304 is chosen when the file time is at or before it.
            return (!string.IsNullOrEmpty(ifModifiedSince) && DateTime.TryParse(ifModifiedSince, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time)) && (lastModified <= time);
        }
    }
}
