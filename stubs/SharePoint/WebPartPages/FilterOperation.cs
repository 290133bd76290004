// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.WebPartPages.FilterOperation): one filter a list view web part applies.
namespace Microsoft.SharePoint.WebPartPages
{
    public class FilterOperation
    {
        public string FilterValue { get; set; }

        /// <summary>The CAML comparison; "In" for a filter on several values.</summary>
        public string OperationType { get; set; }

        /// <summary>Whether the filter came from the page's query string.</summary>
        internal bool IsFromQueryString { get; set; }

        /// <summary>Whether the filter holds several values.</summary>
        internal bool IsMultipleFilter { get; set; }
    }
}
