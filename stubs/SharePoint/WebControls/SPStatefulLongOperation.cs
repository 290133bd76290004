// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.WebControls.SPStatefulLongOperation, SPLongOperationState): a long operation run on the request, its wait page and each status written to the response as it goes.
using System;
using System.Web;

namespace Microsoft.SharePoint.WebControls
{
    public class SPStatefulLongOperation
    {
        public delegate void RunStatefulOperation(SPLongOperationState state);

        private readonly HttpResponse response;

        private SPStatefulLongOperation(HttpResponse response)
        {
            this.response = response;
        }

        /// <summary>Writes the wait page and hands the operation to the caller, on the current request.</summary>
        public static void Begin(string leadingHTML, string trailingHTML, Action<SPStatefulLongOperation> beginOperation)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.Write("<html><head><title>Working on it...</title></head><body>" + leadingHTML + "<p>" + trailingHTML + "</p>");
            response.Flush();
            beginOperation(new SPStatefulLongOperation(response));
        }

        /// <summary>Runs the operation; each status it sets is written to the response at once.</summary>
        public void Run(RunStatefulOperation operation)
        {
            operation(new SPLongOperationState(response));
        }

        /// <summary>Ends the wait page with a script and ends the request.</summary>
        public void EndScript(string script)
        {
            response.Write("<script type=\"text/javascript\">" + script + "</script></body></html>");
            response.End();
        }

        /// <summary>Ends the wait page by going to the url.</summary>
        public void End(string url)
        {
            EndScript("window.location = '" + HttpUtility.JavaScriptStringEncode(url) + "';");
        }
    }

    public class SPLongOperationState
    {
        private readonly HttpResponse response;
        private string status;

        internal SPLongOperationState(HttpResponse response)
        {
            this.response = response;
        }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                response.Write(value);
                response.Flush();
            }
        }
    }
}
