// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPListItem, SPListItemCollection, SPListItemCollectionPosition, SPFile, SPFolder): list items and the files and folders behind them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.SharePoint
{
    public class SPListItem
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal SPListItem(SPList list, int id)
        {
            ParentList = list;
            ID = id;
            UniquePermissions = new Dictionary<int, SPBasePermissions>();
        }

        public int ID { get; private set; }

        public SPList ParentList { get; private set; }

        /// <summary>The value of a field by its internal name; null when none was set.</summary>
        public object this[string fieldName]
        {
            get
            {
                object value;
                return values.TryGetValue(fieldName, out value) ? value : null;
            }
            set { values[fieldName] = value; }
        }

        /// <summary>The document of a library item; null for other items.</summary>
        public SPFile File { get; set; }

        /// <summary>The folder that a folder item stands for; null for other items.</summary>
        public SPFolder Folder { get; set; }

        /// <summary>Permissions given on this item by user id; a user not in it has the permissions of the site collection.</summary>
        public Dictionary<int, SPBasePermissions> UniquePermissions { get; private set; }

        /// <summary>Whether the current user of the item's web has every permission in the mask.</summary>
        public bool DoesUserHavePermissions(SPBasePermissions permissionMask)
        {
            SPUser user = ParentList.ParentWeb.CurrentUser;
            SPBasePermissions granted;
            if (!UniquePermissions.TryGetValue(user.ID, out granted))
                granted = user.Permissions;
            return (granted & permissionMask) == permissionMask;
        }
    }

    public class SPListItemCollection : IEnumerable
    {
        private readonly List<SPListItem> items;

        /// <summary>Items of the list; Add puts new items into the given store.</summary>
        public SPListItemCollection(SPList list, List<SPListItem> items)
        {
            List = list;
            this.items = items;
        }

        public SPList List { get; private set; }

        public int Count
        {
            get { return items.Count; }
        }

        public SPListItem this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>Where the next page of a paged query starts; null on the last page.</summary>
        public SPListItemCollectionPosition ListItemCollectionPosition { get; set; }

        /// <summary>Adds an item with the next id of the list.</summary>
        public SPListItem Add()
        {
            SPListItem item = new SPListItem(List, ++List.LastItemId);
            items.Add(item);
            return item;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class SPListItemCollectionPosition
    {
        public SPListItemCollectionPosition(string strPagingInfo)
        {
            PagingInfo = strPagingInfo;
        }

        public string PagingInfo { get; private set; }
    }

    public class SPFolder
    {
        /// <summary>A folder at the web-relative url.</summary>
        public SPFolder(SPWeb web, string url)
        {
            Url = url.Trim('/');
            ServerRelativeUrl = web.ServerRelativeUrl.TrimEnd('/') + "/" + Url;
        }

        public string Url { get; private set; }

        public string ServerRelativeUrl { get; private set; }
    }

    public class SPFile
    {
        /// <summary>A file at the web-relative url.</summary>
        public SPFile(SPWeb web, string url)
        {
            Url = url.Trim('/');
            ServerRelativeUrl = web.ServerRelativeUrl.TrimEnd('/') + "/" + Url;
        }

        public string Url { get; private set; }

        public string ServerRelativeUrl { get; private set; }

        public bool RequiresCheckout { get; set; }

        /// <summary>Who has the file checked out; null when nobody has.</summary>
        public SPUser CheckedOutByUser { get; set; }
    }
}
