// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPList, SPListCollection): the lists of a web.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public partial class SPList
    {
        internal SPList(SPWeb web, string title, SPListTemplateType templateType)
        {
            ParentWeb = web;
            ID = Guid.NewGuid();
            Title = title;
            BaseTemplate = templateType;
            BaseType = templateType == SPListTemplateType.DocumentLibrary ? SPBaseType.DocumentLibrary : SPBaseType.GenericList;
            EnableAttachments = BaseType != SPBaseType.DocumentLibrary;
            string name = new string(title.Where(char.IsLetterOrDigit).ToArray());
            RootFolder = new SPFolder(web, BaseType == SPBaseType.DocumentLibrary ? name : "Lists/" + name);
            Fields = new SPFieldCollection(this);
            Views = new SPViewCollection(this);
            AllItems = new List<SPListItem>();
        }

        public Guid ID { get; private set; }

        public string Title { get; set; }

        public SPWeb ParentWeb { get; private set; }

        public SPListTemplateType BaseTemplate { get; private set; }

        public SPBaseType BaseType { get; private set; }

        public bool EnableAttachments { get; set; }

        public SPFolder RootFolder { get; private set; }

        public SPFieldCollection Fields { get; private set; }

        public SPViewCollection Views { get; private set; }

        /// <summary>Every item of the list.</summary>
        public SPListItemCollection Items
        {
            get { return new SPListItemCollection(this, AllItems); }
        }

        /// <summary>The items the list holds, in the order they were added.</summary>
        internal List<SPListItem> AllItems { get; private set; }

        /// <summary>The id of the last item added; ids are not used again.</summary>
        internal int LastItemId { get; set; }
    }

    public class SPListCollection
    {
        private readonly SPWeb web;

        private readonly List<SPList> lists = new List<SPList>();

        public SPListCollection(SPWeb web)
        {
            this.web = web;
        }

        public SPList this[Guid uniqueID]
        {
            get { return Find(l => l.ID == uniqueID, uniqueID.ToString()); }
        }

        public SPList this[string strListName]
        {
            get { return Find(l => string.Equals(l.Title, strListName, StringComparison.OrdinalIgnoreCase), strListName); }
        }

        /// <summary>Creates a list in the web and returns its id.</summary>
        public Guid Add(string title, string description, SPListTemplateType templateType)
        {
            SPList list = new SPList(web, title, templateType);
            lists.Add(list);
            return list.ID;
        }

        private SPList Find(Predicate<SPList> match, string name)
        {
            SPList list = lists.Find(match);
            if (list == null)
                throw new ArgumentException(string.Format("List '{0}' does not exist at site with URL '{1}'.", name, web.Url));
            return list;
        }
    }
}
