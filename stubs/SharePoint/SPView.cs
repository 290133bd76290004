// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPView, SPViewCollection, SPViewFieldCollection): the views of a list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Microsoft.SharePoint
{
    public class SPView
    {
        internal SPView(SPList list, string title, string type, bool personalView)
        {
            ParentList = list;
            ID = Guid.NewGuid();
            Title = title;
            Type = type;
            PersonalView = personalView;
            Url = list.RootFolder.Url + "/" + new string(title.Where(char.IsLetterOrDigit).ToArray()) + ".aspx";
            ViewFields = new SPViewFieldCollection(new List<string>());
        }

        public Guid ID { get; private set; }

        public string Title { get; set; }

        public SPList ParentList { get; private set; }

        /// <summary>The view's type in capitals, as SPViewCollection.SPViewType names it: HTML, GRID, CALENDAR, ...</summary>
        public string Type { get; set; }

        public bool PersonalView { get; private set; }

        /// <summary>The view page, relative to the web.</summary>
        public string Url { get; private set; }

        /// <summary>The inner xml of the view's query: Where, OrderBy, GroupBy.</summary>
        public string Query { get; set; }

        public SPViewFieldCollection ViewFields { get; private set; }

        public uint RowLimit { get; set; }

        public bool Paged { get; set; }

        public bool Threaded { get; set; }

        public bool RecurrenceRowset { get; set; }

        /// <summary>The ProjectedFields xml fragment: Field elements with a Name each.</summary>
        public string ProjectedFields { get; set; }

        public string Aggregations { get; set; }

        public string CalendarSettings { get; set; }

        public string ContentTypeId { get; set; }

        public string Formats { get; set; }

        public string GroupByFooter { get; set; }

        public string GroupByHeader { get; set; }

        public bool IncludeRootFolder { get; set; }

        public string InlineEdit { get; set; }

        public string Joins { get; set; }

        public string JS { get; set; }

        public string JSLink { get; set; }

        public string Method { get; set; }

        public string OpenApplicationExtension { get; set; }

        public string ParameterBindings { get; set; }

        public string RowLimitExceeded { get; set; }

        public string Scope { get; set; }

        public bool TabularView { get; set; }

        public string ViewBody { get; set; }

        public string ViewData { get; set; }

        public string ViewEmpty { get; set; }

        public string ViewFooter { get; set; }

        public string ViewHeader { get; set; }

        /// <summary>A view shows no hidden field.</summary>
        public bool AllowsField(SPField field)
        {
            return !field.Hidden;
        }

        /// <summary>Saves what was set on this view, its fields included, into its list.</summary>
        public void Update()
        {
            ParentList.Views.Store(this);
        }

        internal SPView Copy()
        {
            SPView copy = (SPView)MemberwiseClone();
            copy.ViewFields = new SPViewFieldCollection(new List<string>(ViewFields.Cast<string>()));
            return copy;
        }
    }

    /// <summary>
    /// The views of a list. As in SharePoint, each read gives a fresh view object, and what is set on
    /// it is kept once its Update runs.
    /// </summary>
    public class SPViewCollection : IEnumerable
    {
        public enum SPViewType
        {
            Html,
            Grid,
            Calendar,
            Recurrence,
            Chart,
            Gantt
        }

        private readonly SPList list;

        private readonly List<SPView> views = new List<SPView>();

        public SPViewCollection(SPList list)
        {
            this.list = list;
        }

        public int Count
        {
            get { return views.Count; }
        }

        public SPView this[Guid guid]
        {
            get { return Find(v => v.ID == guid, guid.ToString()); }
        }

        public SPView this[string strDisplayName]
        {
            get { return Find(v => v.Title == strDisplayName, strDisplayName); }
        }

        /// <summary>Creates a view of the list; bMakeViewDefault is not kept.</summary>
        public SPView Add(string strViewName, StringCollection strCollViewFields, string strQuery, uint iRowLimit, bool bPaginated, bool bMakeViewDefault, SPViewType type, bool bPersonalView)
        {
            SPView view = new SPView(list, strViewName, type.ToString().ToUpperInvariant(), bPersonalView)
            {
                Query = strQuery,
                RowLimit = iRowLimit,
                Paged = bPaginated
            };
            if (strCollViewFields != null)
                foreach (string name in strCollViewFields)
                    view.ViewFields.Add(name);
            views.Add(view);
            return view.Copy();
        }

        internal void Store(SPView view)
        {
            views[views.FindIndex(v => v.ID == view.ID)] = view.Copy();
        }

        private SPView Find(Predicate<SPView> match, string name)
        {
            SPView view = views.Find(match);
            if (view == null)
                throw new ArgumentException(string.Format("View '{0}' does not exist in the list {1}.", name, list.Title));
            return view.Copy();
        }

        public IEnumerator GetEnumerator()
        {
            return views.Select(v => v.Copy()).GetEnumerator();
        }
    }

    /// <summary>The internal names of the fields a view shows, in order.</summary>
    public class SPViewFieldCollection : IEnumerable
    {
        private readonly List<string> names;

        internal SPViewFieldCollection(List<string> names)
        {
            this.names = names;
        }

        public int Count
        {
            get { return names.Count; }
        }

        public bool Exists(string strName)
        {
            return names.Contains(strName);
        }

        public void Add(string strField)
        {
            names.Add(strField);
        }

        public void Add(SPField field)
        {
            names.Add(field.InternalName);
        }

        public void Delete(SPField field)
        {
            names.Remove(field.InternalName);
        }

        public void DeleteAll()
        {
            names.Clear();
        }

        public StringCollection ToStringCollection()
        {
            StringCollection result = new StringCollection();
            result.AddRange(names.ToArray());
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return names.GetEnumerator();
        }
    }
}
