// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPList, SPListCollection): the lists of a web, and the items a CAML query selects, a page at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPList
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

        /// <summary>
        /// The items the query's Where selects, in id order: one page of RowLimit items (all when it is 0) after
        /// ListItemCollectionPosition; the page's own position says where the next one starts, null on the last.
        /// </summary>
        public SPListItemCollection GetItems(SPQuery query)
        {
            XElement where = XElement.Parse("<Query>" + query.Query + "</Query>").Element("Where");
            int after = query.ListItemCollectionPosition == null ? 0 : int.Parse(query.ListItemCollectionPosition.PagingInfo.Substring(PagingInfoPrefix.Length));
            List<SPListItem> selected = AllItems.Where(i => i.ID > after && (where == null || Matches(where.Elements().Single(), i))).OrderBy(i => i.ID).ToList();
            SPListItemCollection page = new SPListItemCollection(this, selected.Take(query.RowLimit == 0 ? selected.Count : (int)query.RowLimit).ToList());
            if (page.Count < selected.Count)
                page.ListItemCollectionPosition = new SPListItemCollectionPosition(PagingInfoPrefix + page[page.Count - 1].ID);
            return page;
        }

        private const string PagingInfoPrefix = "Paged=TRUE&p_ID=";

        /// <summary>Whether the item meets a CAML condition: And, Or, or a comparison of a field with a value.</summary>
        private static bool Matches(XElement condition, SPListItem item)
        {
            string op = condition.Name.LocalName;
            if (op == "And")
                return condition.Elements().All(c => Matches(c, item));
            if (op == "Or")
                return condition.Elements().Any(c => Matches(c, item));

            string name = (string)condition.Element("FieldRef").Attribute("Name");
            object value = name == "ID" ? item.ID : item[name];
            if (op == "IsNull" || op == "IsNotNull")
                return (value == null || value as string == "") == (op == "IsNull");
            if (value == null)
                return false;

            // A Value holding Today (moved by its OffsetDays), Now or UserID stands for that date, time or user id.
            XElement special = condition.Element("Value").Elements().FirstOrDefault();
            string text = special == null ? condition.Element("Value").Value
                : special.Name == "Today" ? DateTime.Today.AddDays((int?)special.Attribute("OffsetDays") ?? 0).ToString("s")
                : special.Name == "Now" ? DateTime.Now.ToString("s")
                : special.Name == "UserID" ? item.ParentList.ParentWeb.CurrentUser.ID.ToString(CultureInfo.InvariantCulture)
                : condition.Element("Value").Value;
            if (op == "Contains")
                return value.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            if (op == "BeginsWith")
                return value.ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase);

            // Text compares without case, as SharePoint does; other values as the item's value type.
            int order = value is string
                ? string.Compare((string)value, text, StringComparison.OrdinalIgnoreCase)
                : Comparer.Default.Compare(value, Convert.ChangeType(text, value.GetType(), CultureInfo.InvariantCulture));
            switch (op)
            {
                case "Eq": return order == 0;
                case "Neq": return order != 0;
                case "Gt": return order > 0;
                case "Geq": return order >= 0;
                case "Lt": return order < 0;
                case "Leq": return order <= 0;
                default: throw new NotSupportedException("The CAML operator " + op + " is not supported by this stand-in.");
            }
        }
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
