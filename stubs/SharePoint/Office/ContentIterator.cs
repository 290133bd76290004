// Stand-in for SharePoint Server 2013 (Microsoft.Office.Server.Utilities.ContentIterator): goes through a list's items a page at a time.
using System;
using Microsoft.SharePoint;

namespace Microsoft.Office.Server.Utilities
{
    public class ContentIterator
    {
        /// <summary>Orders a query by item id, so that its pages follow each other.</summary>
        public const string ItemEnumerationOrderByNVPField = "<OrderBy Override=\"TRUE\"><FieldRef Name=\"ID\" /></OrderBy>";

        public delegate void ItemsProcessor(SPListItemCollection items);

        /// <summary>Told of a page whose processing failed; true throws the error on.</summary>
        public delegate bool ItemsProcessorErrorCallout(SPListItemCollection items, Exception e);

        /// <summary>
        /// Hands each page of the items the query selects to the processor; a query with no row limit reads
        /// pages of the web application's list view threshold.
        /// </summary>
        public void ProcessListItems(SPList list, SPQuery query, ItemsProcessor itemsProcessor, ItemsProcessorErrorCallout errorCallout)
        {
            if (query.RowLimit == 0)
                query.RowLimit = list.ParentWeb.Site.WebApplication.MaxItemsPerThrottledOperation;
            do
            {
                SPListItemCollection items = list.GetItems(query);
                query.ListItemCollectionPosition = items.ListItemCollectionPosition;
                try
                {
                    itemsProcessor(items);
                }
                catch (Exception e)
                {
                    if (errorCallout(items, e))
                        throw;
                }
            }
            while (query.ListItemCollectionPosition != null);
        }
    }
}
