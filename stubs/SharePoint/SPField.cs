// Stand-in for SharePoint Server 2013 (Microsoft.SharePoint.SPField, its kinds, SPFieldCollection): the fields of a list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SharePoint
{
    public class SPField
    {
        /// <summary>A new field of the type named (an SPFieldType name) for the collection; Add puts it in.</summary>
        public SPField(SPFieldCollection fields, string typeName, string displayName)
        {
            Fields = fields;
            Type = (SPFieldType)Enum.Parse(typeof(SPFieldType), typeName, true);
            Id = Guid.NewGuid();
            Title = displayName;
            InternalName = displayName.Replace(" ", "_x0020_");
            Sortable = true;
            Filterable = true;
            Indexable = true;
        }

        internal SPFieldCollection Fields { get; private set; }

        public SPList ParentList
        {
            get { return Fields.List; }
        }

        public Guid Id { get; set; }

        public string InternalName { get; set; }

        public string Title { get; set; }

        public string AuthoringInfo { get; set; }

        public SPFieldType Type { get; set; }

        public bool Hidden { get; set; }

        public bool Sortable { get; set; }

        public bool Filterable { get; set; }

        public bool FilterableNoRecurrence { get; set; }

        public bool Indexed { get; set; }

        public bool Indexable { get; set; }

        /// <summary>Whether the field shows in view forms; null when the field does not say.</summary>
        public bool? ShowInViewForms { get; set; }

        /// <summary>Saves what was set on this field into its collection.</summary>
        public void Update()
        {
            Fields.Store(this);
        }

        internal SPField Copy()
        {
            return (SPField)MemberwiseClone();
        }
    }

    public class SPFieldLookup : SPField
    {
        public SPFieldLookup(SPFieldCollection fields, string fieldName)
            : base(fields, "Lookup", fieldName)
        {
        }

        public SPFieldLookup(SPFieldCollection fields, string typeName, string displayName)
            : base(fields, typeName, displayName)
        {
        }

        /// <summary>Whether the lookup counts the related items rather than showing a value.</summary>
        public bool CountRelated { get; set; }
    }

    public class SPFieldComputed : SPField
    {
        public SPFieldComputed(SPFieldCollection fields, string typeName, string displayName)
            : base(fields, typeName, displayName)
        {
        }
    }

    public class SPFieldMultiLineText : SPField
    {
        /// <summary>Multiple lines of text can be neither sorted nor filtered on.</summary>
        public SPFieldMultiLineText(SPFieldCollection fields, string typeName, string displayName)
            : base(fields, typeName, displayName)
        {
            Sortable = false;
            Filterable = false;
        }
    }

    /// <summary>
    /// The fields of a list. As in SharePoint, each read gives a fresh field object, and what is set on
    /// it is kept once its Update runs.
    /// </summary>
    public class SPFieldCollection : IEnumerable
    {
        private readonly List<SPField> fields = new List<SPField>();

        public SPFieldCollection(SPList list)
        {
            List = list;
        }

        public SPList List { get; private set; }

        public SPWeb Web
        {
            get { return List.ParentWeb; }
        }

        public int Count
        {
            get { return fields.Count; }
        }

        public SPField this[Guid id]
        {
            get
            {
                SPField field = fields.Find(f => f.Id == id);
                if (field == null)
                    throw new ArgumentException(string.Format("Value does not fall within the expected range. Field {0} is not in the list.", id));
                return field.Copy();
            }
        }

        /// <summary>Whether the list has a field with this internal name or title.</summary>
        public bool ContainsField(string fieldName)
        {
            return fields.Exists(f => f.InternalName == fieldName || f.Title == fieldName);
        }

        /// <summary>The field with this internal name; null when the list has none.</summary>
        public SPField GetFieldByInternalName(string strName)
        {
            SPField field = fields.Find(f => f.InternalName == strName);
            return field == null ? null : field.Copy();
        }

        /// <summary>Adds a field made for this collection and returns its internal name.</summary>
        public string Add(SPField field)
        {
            fields.Add(field.Copy());
            return field.InternalName;
        }

        internal void Store(SPField field)
        {
            fields[fields.FindIndex(f => f.Id == field.Id)] = field.Copy();
        }

        public IEnumerator GetEnumerator()
        {
            return fields.Select(f => f.Copy()).GetEnumerator();
        }
    }
}
