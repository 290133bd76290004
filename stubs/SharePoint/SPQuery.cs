// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPQuery): a CAML query over a list's items.
namespace Microsoft.SharePoint
{
    public class SPQuery
    {
        /// <summary>The inner xml of the query: Where and OrderBy.</summary>
        public string Query { get; set; }

        public uint RowLimit { get; set; }

        /// <summary>Where the page to read starts; null for the first page.</summary>
        public SPListItemCollectionPosition ListItemCollectionPosition { get; set; }

        /// <summary>FieldRef elements of the fields to read.</summary>
        public string ViewFields { get; set; }

        /// <summary>Attributes of the query's View element, such as Scope="RecursiveAll".</summary>
        public string ViewAttributes { get; set; }

        public bool IncludeAttachmentUrls { get; set; }

        public bool IncludeAttachmentVersion { get; set; }

        public bool IncludeMandatoryColumns { get; set; }

        public bool IndividualProperties { get; set; }

        public bool ViewFieldsOnly { get; set; }

        public SPQueryThrottleOption QueryThrottleMode { get; set; }

        public bool AutoHyperlink { get; set; }

        public bool ExpandRecurrence { get; set; }

        public bool ExpandUserField { get; set; }

        public bool IncludePermissions { get; set; }
    }
}
