/*
 * Deletes every item that a list view's filter selects, running the work as a stateful long
 * operation that shows live progress counts. Page_Load reads the source, listid and viewid query
 * values and opens the list as the system account into the shared elevatedList field. It then
 * starts the operation, whose worker checks the licence, resolves the list and view, strips the
 * view's sort order and calls RunDelete repeatedly. RunDelete falls back from a paged SPQuery, to
 * ContentIterator, to temporarily indexing the query's fields. Both delete paths submit ows:Batch
 * XML of Delete methods and add their counts into ProcessNumbers, which UpdateStatus renders as
 * status script.
 */
using FenraTix.Logging;
using FenraTix.SP2013.Lists.CAML;
using FenraTix.SP2013.Licensing;
using Microsoft.Office.Server.Utilities;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;

namespace FenraTix.SharePoint2013.DeleteByView.Layouts.FenraTix.SharePoint2013.DeleteByView
{
    public class DeleteByView : LayoutsPageBase
    {
        /// <summary>
        /// Delete command for one item: {0} is the item ID, {1} a per-batch counter that keeps each
        /// Method ID unique, {2} an optional owsfileref SetVar, and {3} the list GUID. For item 17
        /// as the third delete of a batch, {0} is 17 and the Method ID is Del2.
        /// </summary>
        private const string M_DELETE_METHOD = "<Method ID=\"Del{1}\"><SetList Scope=\"Request\">{3}</SetList><SetVar Name=\"ID\">{0}</SetVar><SetVar Name=\"Cmd\">Delete</SetVar>{2}</Method>";
        /// <summary>
        /// Batch header; OnError="Continue" has the server go on with the remaining methods when
        /// one of them fails.
        /// </summary>
        private const string M_BATCH_START = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><ows:Batch OnError=\"Continue\">";
        private const string M_BATCH_END = "</ows:Batch>";
        /// <summary>
        /// Progress script for the waiting page, filled by UpdateStatus with the skipped, deleted
        /// and processed counts in that order.
        /// </summary>
        private const string M_SCRIPT_UI_UPDATE = "<script type=\"text/javascript\">updateUndeletedItems({0});updateDeletedItems({1});updatePreparedItems({2});</script>";

        /// <summary>
        /// Both dependencies come from the IoC container in the constructor; the logger is resolved
        /// under the same category name as Constants.LoggingCategory.
        /// </summary>
        private ILicenseChecker _licenseChecker;
        private ILogger _logger;
        /// <summary>
        /// List opened under the system account token in Page_Load. RunDelete's indexing step
        /// changes field settings through it, so Page_Load must set it before RunDelete runs. It
        /// stays null when listid is not a GUID.
        /// </summary>
        private SPList elevatedList;

        public DeleteByView()
        {
            _licenseChecker = global::FenraTix.SP2013.AppArch.IoC.Local.Resolve<ILicenseChecker>();
            _logger = global::FenraTix.SP2013.AppArch.IoC.Local.Resolve<ILogger>("Delete By View");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Captures request and context values as locals before the long operation starts; the
        /// worker lambda reads them through the closure.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Missing parameters become empty strings. An empty source passes GetLocalRedirectUrl
            // unchanged and is then rejected by ValidateState; any other value is reduced to a
            // relative or same-host URL before it is written into redirect scripts.
            string source = GetLocalRedirectUrl(Request.QueryString["source"] ?? "");
            string viewid = Request.QueryString["viewid"] ?? "";
            string listid = Request.QueryString["listid"] ?? "";
            Guid siteId = SPContext.Current.Site.ID;
            Guid webId = SPContext.Current.Web.ID;
            SPUrlZone zone = SPContext.Current.Site.Zone;
            // User ID that ProcessListItem compares with each file's checked-out user.
            int currentUserId = SPContext.Current.Web.CurrentUser.ID;

            // Opened with the system account's token, so lookups here do not depend on the current
            // user's rights on the list.
            using (SPSite elevatedParentSite = new SPSite(siteId, zone, SPContext.Current.Site.SystemAccount.UserToken))
            {
                using (SPWeb elevatedParentWeb = elevatedParentSite.OpenWeb(webId))
                {
                    Guid listGuid;
                    // A listid that is not a GUID skips the lookup, leaving elevatedList and
                    // PageTarget null.
                    if (Guid.TryParse(listid, out listGuid))
                        elevatedList = elevatedParentWeb.Lists[listGuid];
                    PageTarget = elevatedList;

                    try
                    {
                        // Leading HTML for the long operation page: the waiting and jQuery scripts
                        // from this solution's layouts folder, followed by a caption.
                        StringBuilder loadingScript = new StringBuilder();
                        loadingScript.AppendFormat("<script type=\"text/javascript\" src=\"{0}/_layouts/15/FenraTix.SharePoint2013.DeleteByView/fenratix.sharepoint2013.deletebyview.waiting.js\"></script>", SPContext.Current.Web.Url.TrimEnd('/'));
                        loadingScript.AppendFormat("<script type=\"text/javascript\" src=\"{0}/_layouts/15/FenraTix.SharePoint2013.DeleteByView/jquery-1.10.1.min.js\"></script>", SPContext.Current.Web.Url.TrimEnd('/'));
                        loadingScript.Append("Deleting all items in the view");

                        // Captured outside the callbacks and passed through to RunDelete.
                        HttpContext currentHttpCxt = System.Web.HttpContext.Current;
                        SPContext spContext = SPContext.Current;

                        // The callback receives the operation; the status text of its state is
                        // what the waiting page shows while the worker runs.
                        SPStatefulLongOperation.Begin(loadingScript.ToString(), "Please wait while this operation is in progress",
                                op =>
                                {
                                    try
                                    {
                                        // Worker run by op.Run. It exits early with an alert and a
                                        // redirect when the licence check fails.
                                        SPStatefulLongOperation.RunStatefulOperation runSPLongOp = ((SPLongOperationState state) =>
                                        {
                                            try
                                            {
                                                bool isValidLicense = _licenseChecker.CanRun(new ProductInfo());
                                                if (!isValidLicense)
                                                {
                                                    _logger.Info("Product Expired: " + new ProductInfo().Name);

                                                    // JavaScriptStringEncode keeps the redirect URL
                                                    // valid inside the single-quoted script string.
                                                    string expiredMessage = "alert('This product has expired.'); window.location = '" + HttpUtility.JavaScriptStringEncode(source) + "';";
                                                    // Ending the operation can raise
                                                    // ThreadAbortException; it is caught here so it is
                                                    // not reported through the error path.
                                                    try { op.EndScript(expiredMessage); }
                                                    catch (System.Threading.ThreadAbortException tae) { }
                                                }
                                                else
                                                {
                                                    // Reopened inside the worker from the captured IDs
                                                    // and zone, without a user token, unlike the site in
                                                    // Page_Load.
                                                    using (SPSite elevatedSite = new SPSite(siteId, zone))
                                                    {
                                                        using (SPWeb elevatedWeb = elevatedSite.OpenWeb(webId))
                                                        {
                                                            SPList targetList = null;
                                                            SPView targetView = null;
                                                            // Fills targetList and targetView, or posts a status
                                                            // message and ends the operation through op.End.
                                                            ValidateState(op, state, source, listid, viewid, elevatedWeb, out targetList, out targetView);
                                                            // Sort fields are removed from the view's query
                                                            // because BuildCAMLQuery appends ContentIterator's
                                                            // own ordering to the query text.
                                                            CAMLWriter camlWriter = CAMLWriter.Parse(targetView.Query);
                                                            List<string> origKeyList = new List<string>();
                                                            foreach (KeyValuePair<string, bool> kv in camlWriter.OrderByFields)
                                                                origKeyList.Add(kv.Key);
                                                            camlWriter.OrderByFields.Clear();
                                                            string camlQuery = camlWriter.ToCAMLQuery(false);

                                                            Guid listId = targetList.ID;

                                                            int maxTimes = 20;
                                                            int count = 0;
                                                            bool reRun = true;
                                                            ProcessNumbers overallNums = new ProcessNumbers();
                                                            // Deletion is repeated because one pass can leave
                                                            // items behind. Example: pass one deletes 500 and
                                                            // pass two deletes 0, so deletedBefore equals
                                                            // ItemsDeleted and the loop ends after two passes.
                                                            while (reRun)
                                                            {
                                                                int deletedBefore = overallNums.ItemsDeleted;
                                                                RunDelete(currentHttpCxt, spContext, camlQuery, camlWriter, siteId, zone, state, elevatedWeb, targetView, targetList, currentUserId, listId, overallNums);
                                                                count++;
                                                                // Because count is checked after incrementing, the
                                                                // limit allows 21 passes. ItemsProcessed is
                                                                // cumulative, so the zero check only ends the loop
                                                                // when the first pass found no items.
                                                                if (count > maxTimes || overallNums.ItemsProcessed == 0 || overallNums.ItemsDeleted == deletedBefore)
                                                                    break;
                                                                _logger.Info(string.Format("Ran delete {0} times.", count));
                                                            }
                                                            // Final counts are posted and held for three seconds
                                                            // so the user can read them before the end script
                                                            // redirects.
                                                            UpdateStatus(state, overallNums);
                                                            System.Threading.Thread.Sleep(3000);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (System.Threading.ThreadAbortException tae) { }
                                            catch (Exception ex)
                                            {
                                                _logger.Error(ex);

                                                // Any failure in the worker, including RunDelete's
                                                // final exception, lands here and redirects to
                                                // source with an alert that suggests indexing the
                                                // sort and filter columns.
                                                string endError = "alert('An error occured while deleting the items. Please ensure any columns used as sort or filter fields are indexed and try again.'); window.location = '" + HttpUtility.JavaScriptStringEncode(source) + "';";
                                                try { op.EndScript(endError); }
                                                catch (System.Threading.ThreadAbortException tae) { }
                                            }
                                        });
                                        op.Run(runSPLongOp);

                                        // Sent after op.Run returns, with the encoded source as
                                        // the redirect target.
                                        string endMessage = "alert('Items deleted.'); window.location = '" + HttpUtility.JavaScriptStringEncode(source) + "';";
                                        try { op.EndScript(endMessage); }
                                        catch (System.Threading.ThreadAbortException tae) { }
                                    }
                                    catch (System.Threading.ThreadAbortException tae) { }
                                }
                            );
                    }
                    catch (System.Threading.ThreadAbortException tae) { }
                    catch (Exception ex)
                    { _logger.Error(ex); }
                }
            }
        }

        /// <summary>
        /// Returns url unchanged when it is empty, a rooted relative path, or an absolute http or
        /// https URL on the request's host. Anything else, including any control or whitespace
        /// character, yields the current web's URL. Paths beginning with // or /\ are refused as
        /// rooted because browsers read them as pointing to another host. For example,
        /// "/sites/a/Lists/x" is kept, while "//other/x" or an https URL on another host becomes
        /// the web URL.
        /// </summary>
        private string GetLocalRedirectUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;

            foreach (char c in url)
            {
                if (char.IsControl(c) || char.IsWhiteSpace(c))
                    return SPContext.Current.Web.Url;
            }

            Uri uri;
            if (url.StartsWith("/") && !url.StartsWith("//") && !url.StartsWith("/\\") && Uri.TryCreate(url, UriKind.Relative, out uri))
                return url;

            if (Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                && string.Equals(uri.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase))
                return url;

            return SPContext.Current.Web.Url;
        }

        /// <summary>
        /// Tries three strategies in turn, each only after the previous one threw: a paged SPQuery,
        /// then ContentIterator, then ContentIterator again with the query's fields temporarily
        /// indexed. nums is shared across attempts, so deletes counted by a failed attempt remain
        /// in the total. Throws only when the last strategy also fails.
        /// </summary>
        private void RunDelete(HttpContext context, SPContext spContext, string camlQuery, CAMLWriter camlWriter, Guid siteId, SPUrlZone zone, SPLongOperationState state, SPWeb web, SPView view, SPList list, int currentUserId, Guid listId, ProcessNumbers nums)
        {
            bool errorOccurred = false;
            try
            {
                // Each attempt gets a fresh SPQuery because TryUsingSPQuery changes RowLimit and
                // ListItemCollectionPosition on the query it receives.
                SPQuery query = BuildCAMLQuery(camlQuery);
                TryUsingSPQuery(state, query, web, view, list, currentUserId, listId, nums);
                errorOccurred = false;
            }
            catch (Exception ex)
            {
                errorOccurred = true;
                _logger.Error(ex);
            }

            if (errorOccurred)
            {
                //try content iterator
                try
                {
                    errorOccurred = false;
                    SPQuery query = BuildCAMLQuery(camlQuery);
                    TryUsingContentIterator(state, query, web, view, list, currentUserId, listId, nums);
                    errorOccurred = false;
                }
                catch (Exception ex)
                {
                    errorOccurred = true;
                    _logger.Error(ex);
                }
            }

            if (errorOccurred)
            {
                //set indexed columns and try again
                try
                {
                    errorOccurred = false;
                    // Each field named in the query is indexed if it is indexable and not yet
                    // indexed. A field that fails is logged and skipped, and only fields actually
                    // changed are recorded.
                    List<string> fieldsInQuery = camlWriter.FieldsInQuery;
                    List<string> fieldsUpdated = new List<string>();
                    foreach (string fieldIn in fieldsInQuery)
                    {
                        try
                        {
                            SPField fieldNotIndexed = elevatedList.Fields.GetFieldByInternalName(fieldIn);
                            if (!fieldNotIndexed.Indexed && fieldNotIndexed.Indexable)
                            {
                                // Unsafe updates are switched on only around each field update and
                                // are reset in finally.
                                elevatedList.ParentWeb.AllowUnsafeUpdates = true;
                                try
                                {
                                    fieldNotIndexed.Indexed = true;
                                    fieldNotIndexed.Update();
                                    fieldsUpdated.Add(fieldIn);
                                }
                                finally { elevatedList.ParentWeb.AllowUnsafeUpdates = false; }
                            }
                        }
                        catch (Exception ex)
                        { _logger.Error(ex); }
                    }

                    try
                    {
                        SPQuery query = BuildCAMLQuery(camlQuery);
                        TryUsingContentIterator(state, query, web, view, list, currentUserId, listId, nums);
                    }
                    finally
                    {
                        // Drops the index again only on fields this method indexed, so indexes
                        // that existed before stay in place, even when the retry throws.
                        if (fieldsUpdated.Count > 0)
                        {
                            foreach (string fieldName in fieldsUpdated)
                            {
                                elevatedList.ParentWeb.AllowUnsafeUpdates = true;
                                try
                                {
                                    SPField fieldNotIndexed = elevatedList.Fields.GetFieldByInternalName(fieldName);
                                    fieldNotIndexed.Indexed = false;
                                    fieldNotIndexed.Update();
                                    elevatedList.ParentWeb.AllowUnsafeUpdates = false;
                                }
                                catch (Exception ex)
                                {
                                    elevatedList.ParentWeb.AllowUnsafeUpdates = false;
                                    _logger.Error(ex);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached when the retry throws; the index reset in finally has already run by
                    // this point.
                    errorOccurred = true;
                    _logger.Error(ex);
                }
            }

            if (errorOccurred)
                throw new Exception("An error occured");
        }

        /// <summary>
        /// Appends the ContentIterator ordering clause to the stripped view query, which
        /// ContentIterator needs for paging. Only the ID field is returned, and RecursiveAll
        /// includes folders and items in subfolders. Throttling is strict, and permissions are
        /// included for ProcessListItem's delete-rights check.
        /// </summary>
        private SPQuery BuildCAMLQuery(string camlQuery)
        {
            return new SPQuery()
            {
                Query = camlQuery + ContentIterator.ItemEnumerationOrderByNVPField,
                IncludeAttachmentUrls = false,
                IncludeAttachmentVersion = false,
                IncludeMandatoryColumns = false,
                IndividualProperties = false,
                ViewFieldsOnly = true,
                QueryThrottleMode = SPQueryThrottleOption.Strict,
                AutoHyperlink = false,
                ExpandRecurrence = false,
                ExpandUserField = false,
                IncludePermissions = true,
                ViewFields = "<FieldRef Name=\"ID\" />",
                ViewAttributes = "Scope=\"RecursiveAll\""
            };
        }

        /// <summary>
        /// ContentIterator hands items to the callback one page at a time. Within a page,
        /// ProcessListItem writes Delete methods into a batch that is sent once it holds 301 items,
        /// the first point where batchCount exceeds 300; the rest of the page is sent after the
        /// loop. A page of 650 items therefore sends batches of 301, 301 and 48.
        /// </summary>
        private static void TryUsingContentIterator(SPLongOperationState state, SPQuery query, SPWeb web, SPView view, SPList list, int currentUserId, Guid listId, ProcessNumbers finalNums)
        {
            ContentIterator contentIterator = new ContentIterator();

            contentIterator.ProcessListItems(list, query, new ContentIterator.ItemsProcessor(items =>
            {
                StringBuilder sb = new StringBuilder();
                int batchCount = 0;
                ProcessNumbers nums = null;
                foreach (SPListItem item in items)
                {
                    if (batchCount == 0)
                    {
                        sb = new StringBuilder();
                        sb.Append(M_BATCH_START);
                        nums = new ProcessNumbers();
                    }

                    ProcessListItem(sb, item, listId, currentUserId, nums);

                    batchCount++;
                    if (batchCount > 300)
                    {
                        sb.Append(M_BATCH_END);
                        web.ProcessBatchData(sb.ToString());

                        // AddNumbersIn moves the batch counts into the running total and zeroes
                        // nums, so the next batch starts from zero.
                        finalNums.AddNumbersIn(nums);
                        UpdateStatus(state, finalNums);
                        batchCount = 0;
                    }
                }
                if (batchCount != 0 && nums != null)
                {
                    sb.Append(M_BATCH_END);
                    web.ProcessBatchData(sb.ToString());

                    finalNums.AddNumbersIn(nums);
                    UpdateStatus(state, finalNums);
                    batchCount = 0;
                }
            }), new ContentIterator.ItemsProcessorErrorCallout((item, exception) =>
            {
                // An item the iterator fails on is counted as skipped, and the status is
                // refreshed.
                finalNums.ItemsSkipped++;
                UpdateStatus(state, finalNums);
                return false;
            }));

            UpdateStatus(state, finalNums);
        }

        /// <summary>
        /// Pages through the list with ListItemCollectionPosition until it comes back null, sending
        /// the same 301-item batches as TryUsingContentIterator. RowLimit is one below the web
        /// application's throttled-operation limit, so with a limit of 5000 each page fetches 4999
        /// items.
        /// </summary>
        private static void TryUsingSPQuery(SPLongOperationState state, SPQuery query, SPWeb web, SPView view, SPList list, int currentUserId, Guid listId, ProcessNumbers finalNums)
        {
            query.RowLimit = web.Site.WebApplication.MaxItemsPerThrottledOperation - 1;

            // Declared outside the page loop; the leftover flush resets it to zero at the end of
            // any page that added methods.
            int batchCount = 0;
            SPListItemCollection items = null;
            do
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(M_BATCH_START);

                items = list.GetItems(query);
                query.ListItemCollectionPosition = items.ListItemCollectionPosition;

                ProcessNumbers nums = new ProcessNumbers();
                foreach (SPListItem item in items)
                {
                    ProcessListItem(sb, item, listId, currentUserId, nums);

                    batchCount++;
                    if (batchCount > 300)
                    {
                        sb.Append(M_BATCH_END);
                        web.ProcessBatchData(sb.ToString());

                        finalNums.AddNumbersIn(nums);
                        UpdateStatus(state, finalNums);
                        batchCount = 0;

                        sb = new StringBuilder();
                        sb.Append(M_BATCH_START);
                    }
                }
                if (batchCount != 0 && nums != null)
                {
                    sb.Append(M_BATCH_END);
                    web.ProcessBatchData(sb.ToString());

                    finalNums.AddNumbersIn(nums);
                    UpdateStatus(state, finalNums);
                    batchCount = 0;
                }
            }
            while (query.ListItemCollectionPosition != null);
        }

        /// <summary>
        /// Resolves the list and view from the GUID strings; both out values start as null. When a
        /// parameter is empty or not a GUID, or a lookup throws, it sets a status message, pauses
        /// three seconds and calls op.End(source).
        /// </summary>
        public static void ValidateState(SPStatefulLongOperation op, SPLongOperationState state, string source, string listid, string viewid, SPWeb web, out SPList list, out SPView view)
        {
            list = null;
            view = null;

            if (source == "" || viewid == "" || listid == "")
            {
                state.Status = BuildOpMessage("Invalid parameters.");
                Thread.Sleep(3000);
                op.End(source);
            }

            Guid listguid = Guid.Empty;
            Guid viewguid = Guid.Empty;
            Guid.TryParse(listid, out listguid);
            Guid.TryParse(viewid, out viewguid);

            if (listguid == Guid.Empty || viewguid == Guid.Empty)
            {
                state.Status = BuildOpMessage("Invalid parameters.");
                Thread.Sleep(3000);
                op.End(source);
                return;
            }

            try { list = web.Lists[listguid]; }
            catch
            {
                state.Status = BuildOpMessage("Unable to find list.");
                Thread.Sleep(3000);
                list = null;
                op.End(source);
            }

            try { view = list.Views[viewguid]; }
            catch
            {
                state.Status = BuildOpMessage("Unable to find view.");
                Thread.Sleep(3000);
                view = null;
                op.End(source);
            }
        }

        /// <summary>
        /// Builds a script that creates a statusText element if it is absent and writes message
        /// into its innerHTML. The message is inserted unescaped between double quotes, so it must
        /// contain no double quote, and any markup in it is rendered as markup; every caller here
        /// passes a fixed literal.
        /// </summary>
        public static string BuildOpMessage(string message)
        {
            StringBuilder script = new StringBuilder();
            script.Append("<script type='text/javascript'>");
            script.Append("if (document.getElementById('statusText') === null){");
            script.Append("     var el = document.createElement('div');");
            script.Append("     el.id = 'statusText';");
            script.Append("     document.body.appendChild(el);");
            script.Append("}");
            script.Append("var ele = document.getElementById('statusText');");
            script.AppendFormat("ele.innerHTML = \"{0}\";", message);
            script.Append("</script>");
            return script.ToString();
        }

        /// <summary>
        /// A file checked out to another user is skipped. Otherwise the item is queued for deletion
        /// when DoesUserHavePermissions reports delete rights, and skipped if not. Every item adds
        /// one to ItemsProcessed.
        /// </summary>
        private static void ProcessListItem(StringBuilder sb, SPListItem item, Guid listId, int currentUserId, ProcessNumbers nums)
        {
            if (item.File != null && item.File.RequiresCheckout && item.File.CheckedOutByUser != null && item.File.CheckedOutByUser.ID != currentUserId)
            {
                nums.ItemsSkipped++;
            }
            else if (item.DoesUserHavePermissions(SPBasePermissions.DeleteListItems))
            {
                // Files and folders also send their server-relative URL as owsfileref, XML-escaped
                // by SecurityElement.Escape. The current ItemsDeleted value, reset per batch,
                // supplies the unique Method ID suffix.
                sb.AppendFormat(M_DELETE_METHOD, item.ID, nums.ItemsDeleted, (item.File != null || item.Folder != null ? string.Format("<SetVar Name=\"owsfileref\">{0}</SetVar> ", SecurityElement.Escape(item.File != null ? item.File.ServerRelativeUrl : item.Folder.ServerRelativeUrl)) : ""), listId);
                nums.ItemsDeleted++;
            }
            else
            {
                nums.ItemsSkipped++;
            }
            nums.ItemsProcessed++;
        }

        /// <summary>
        /// Replaces the status with the progress script, passing the counts in as skipped, deleted,
        /// processed.
        /// </summary>
        private static void UpdateStatus(SPLongOperationState state, ProcessNumbers nums)
        {
            state.Status = string.Format(M_SCRIPT_UI_UPDATE, nums.ItemsSkipped, nums.ItemsDeleted, nums.ItemsProcessed);
        }

        /// <summary>
        /// Reads or writes a field by name across public, non-public, instance and static bindings,
        /// using the first match. A name with no match makes the [0] index throw.
        /// </summary>
        public static class ReflectionHelper
        {
            public static void SetPrivateField(object obj, string name, object val)
            {
                SetPrivateField(obj, obj.GetType(), name, val);
            }

            /// <summary>
            /// Searches the given type instead of the object's runtime type; obj may be null for a
            /// static field.
            /// </summary>
            public static void SetPrivateField(object obj, Type type, string name, object val)
            {
                BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
                FieldInfo fieldInfo = type.FindMembers(MemberTypes.Field, bindingFlags, Type.FilterName, name)[0] as FieldInfo;
                fieldInfo.SetValue(obj, val);
            }

            public static object GetPrivateField(object obj, string name)
            {
                BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
                FieldInfo fieldInfo = obj.GetType().FindMembers(MemberTypes.Field, bindingFlags, Type.FilterName, name)[0] as FieldInfo;
                return fieldInfo.GetValue(obj);
            }
        }
    }

    /// <summary>
    /// Counters for deleted, skipped and processed items, used both per batch and as a running
    /// total.
    /// </summary>
    public class ProcessNumbers
    {
        public int ItemsDeleted;
        public int ItemsProcessed;
        public int ItemsSkipped;

        /// <summary>
        /// Moves counts rather than copying them: it adds them here and zeroes the source. Example:
        /// a total of 300 deleted plus a batch of 1 gives 301 and leaves the batch at 0.
        /// </summary>
        public void AddNumbersIn(ProcessNumbers nums)
        {
            this.ItemsDeleted += nums.ItemsDeleted;
            this.ItemsSkipped += nums.ItemsSkipped;
            this.ItemsProcessed += nums.ItemsProcessed;
            nums.ItemsDeleted = 0;
            nums.ItemsSkipped = 0;
            nums.ItemsProcessed = 0;
        }
    }
}
