/*
 * Reads and changes SharePoint list views: which fields a view shows and in what order, how it
 * sorts, what its URL is, how to copy it, and which filters a list URL's query string asks for.
 * The sort methods share one path. GetViewQuery wraps the view's CAML Query string in a Query root
 * and parses it, the OrderBy element of that detached XElement is edited, SetViewQuery writes the
 * root's inner XML back to view.Query, and view.Update persists it. The groupable, filterable and
 * sortable checks all pass through ShowFieldInView. Projected fields from the view's
 * ProjectedFields markup become lookup-typed dummy fields, which GetInternalName and SortFields
 * handle alongside real list fields. ViewFieldInfo and FieldSortInfo are the plain result types
 * handed back to callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using FenraTix.SP2013.Lists.Fields;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;

namespace FenraTix.SP2013.Lists.Views
{
    /// <summary>
    /// Has no fields or state of its own; every method works only on the view, list, field or
    /// query-string collection passed in.
    /// </summary>
    public static class ViewHelper
    {
        #region Projected Fields Methods

        /// <summary>
        /// Turns each child element of the view's ProjectedFields markup into a dummy lookup field
        /// and records it twice: once in Fields, and once in FieldNames keyed by GetInternalName
        /// with the value true. A null view, or a view without a parent list, yields an empty info
        /// object rather than null.
        /// </summary>
        public static ViewsProjectedFieldInfo GetProjectedFields(SPView view)
        {
            if (view == null) return new ViewsProjectedFieldInfo();
            if (view.ParentList == null) return new ViewsProjectedFieldInfo();

            SPList spList = view.ParentList;

            ViewsProjectedFieldInfo info = new ViewsProjectedFieldInfo();
            // ProjectedFields holds sibling elements with no single root, so they are wrapped to
            // make one parseable document. Two Field elements become a ProjectedFields root whose
            // FirstChild is that root, with two child nodes. A null ProjectedFields is
            // concatenated as empty and gives a root with no children, so nothing is added.
            string viewFieldXml = string.Concat("<ProjectedFields>", view.ProjectedFields, "</ProjectedFields>");
            var document = new XmlDocument();
            if ((viewFieldXml != null) && (viewFieldXml != string.Empty))
            {
                document.LoadXml(viewFieldXml);
                XmlNodeList xmlNodeList = document.FirstChild.ChildNodes;
                if (xmlNodeList == null)
                {
                    return null;
                }
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    // GetProjectedFieldFromXml only returns null for a null node, so each child
                    // node yields a field whether or not it carries a Name attribute.
                    SPField field = GetProjectedFieldFromXml(spList.Fields, xmlNodeList[i]);
                    if (field != null)
                    {
                        info.Fields.Add(field);
                        info.FieldNames.Add(GetInternalName(field), true);
                    }
                }
            }
            return info;
        }

        #endregion Projected Fields Methods

        #region Field Inclusion in View Methods

        /// <summary>
        /// A field is groupable only if it is sortable, passes ShowFieldInView for this view, and
        /// is not a lookup that counts related items. In document libraries, the four file-name
        /// columns are also refused.
        /// </summary>
        public static bool IsFieldGroupable(SPField field, SPView view)
        {
            if (field == null) return false;
            if (view == null) return false;

            if (!field.Sortable || !ShowFieldInView(field, view) || ((field is SPFieldLookup) && ((SPFieldLookup)field).CountRelated))
            {
                return false;
            }
            if (field.ParentList.BaseType == SPBaseType.DocumentLibrary)
            {
                // The file-name columns are excluded only when the parent list is a document
                // library; in other lists the same internal names pass.
                if ((((field.InternalName == "FileLeafRef") || (field.InternalName == "LinkFilenameNoMenu")) || ((field.InternalName == "LinkFilename") || (field.InternalName == "NameOrTitle"))))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Filterability is decided without the view's field restriction: ShowFieldInView is called
        /// here without the view, unlike the groupable and sortable checks.
        /// </summary>
        public static bool IsFieldFilterable(SPField field, SPView view)
        {
            if (field == null || view == null) return false;

            // Example: a field with Filterable false but FilterableNoRecurrence true passes in a
            // recurrence-expanded view of type "HTML". The same field fails in a "CALENDAR" view,
            // because the type is lower-cased before being compared with "calendar".
            bool filterableWithoutRecurrence = ((field.FilterableNoRecurrence && (view != null)) && (view.RecurrenceRowset && (view.Type.ToLower() != "calendar")));
            // Rejected when any of these holds: the field is hidden; it is neither filterable,
            // multi-line text, nor filterable-without-recurrence; it is computed and not the
            // ContentType column; or ShowFieldInView refuses it.
            if (field.Hidden ||
                (!field.Filterable && !(field is SPFieldMultiLineText) && !filterableWithoutRecurrence) ||
                ((field is SPFieldComputed) && (field.InternalName != "ContentType")) || !ShowFieldInView(field))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Only the field's Sortable flag and ShowFieldInView decide the result. Unlike
        /// IsFieldGroupable, count-related lookups and document-library name columns are not
        /// excluded here.
        /// </summary>
        public static bool IsFieldSortable(SPField field, SPView view)
        {
            if (!field.Sortable || !ShowFieldInView(field, view))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The checks run in order and the first failing one returns false: hidden field;
        /// attachments column on a list with attachments turned off; ShowInViewForms explicitly
        /// false; view restriction via AllowsField (only when a view is given); and the
        /// parent-leaf-name or parent-version columns when conversions are off.
        /// </summary>
        public static bool ShowFieldInView(SPField field, SPView view = null)
        {
            if (field == null) return false;
            if (field.Hidden) return false;

            // Don't add attachment field in views if list doesn't have attachments
            if (field.ParentList != null && field.ParentList.EnableAttachments == false && field.Type == SPFieldType.Attachments)
            {
                return false;
            }

            // A null ShowInViewForms means no setting, so the field passes this step; only an
            // explicit false hides it.
            if (field.ShowInViewForms.HasValue)
            {
                if (field.ShowInViewForms.HasValue)
                    if (!field.ShowInViewForms.Value) return false;
            }

            // Cannot include if the view has a field restriction that does not allow it
            if (view != null && !view.AllowsField(field))
            {
                return false;
            }


            // The parent-leaf-name and parent-version columns are hidden when document conversions
            // are disabled on the web application or when it has no document converters.
            if ((field.Id == SPBuiltInFieldId.ParentLeafName) || (field.Id == SPBuiltInFieldId.ParentVersionString))
            {
                // Without a parent list, the web application cannot be reached, so these two
                // columns are then shown.
                if (field.ParentList != null)
                {
                    if (!field.ParentList.ParentWeb.Site.WebApplication.DocumentConversionsEnabled ||
                        (field.ParentList.ParentWeb.Site.WebApplication.DocumentConverters.Count == 0))
                    {
                        return false;
                    }
                }
            }

            return true;

        }

        #endregion


        #region Misc

        /// <summary>
        /// Projected dummy fields answer with GetName, which matches the keys GetProjectedFields
        /// stores in FieldNames; every other field gives its InternalName.
        /// </summary>
        public static string GetInternalName(SPField field)
        {
            SPFieldDummyProjected projected = field as SPFieldDummyProjected;
            if (projected != null)
            {
                return projected.GetName();
            }
            return field.InternalName;
        }

        /// <summary>
        /// Returns a new list holding the collection's fields plus any projected fields, so sorting
        /// never reorders the SPFieldCollection itself. A null collection or a collection without a
        /// Web returns an empty list, even when a culture is supplied.
        /// </summary>
        public static List<SPField> SortFields(SPFieldCollection spFields, List<SPField> projectedFields = null, System.Globalization.CultureInfo culture = null)
        {
            if (spFields == null) return new List<SPField>();
            if (spFields.Web == null) return new List<SPField>();

            List<SPField> list = new List<SPField>(spFields.OfType<SPField>().ToList<SPField>());
            if (projectedFields != null)
                list.AddRange(projectedFields);

            // The comparison ignores case under the given culture, or else under the web's locale,
            // and FieldSortComparer orders the fields with it. List.Sort is not stable, so fields
            // that compare equal may come out in any order.
            var comparer = new FieldSortComparer(new CaseInsensitiveComparer(culture != null ? culture : spFields.Web.Locale));
            list.Sort(comparer);
            return list;
        }

        #endregion


        #region Timeline

        /// <summary>
        /// Check to see if the provided list and view are set up to take advantage of the timeline
        /// </summary>
        /// <example>
        ///     SPWeb web = SPContext.Current.Web;
        ///     SPList list = web.Lists["TestList"];
        ///     SPView view = list.GetViewFromUrl(SPContext.Current.File.Url);
        ///     bool supportsTimeLine = DoesViewSupportTimeline(list, view);
        /// </example>
        public static bool DoesViewSupportTimeline(SPList list, SPView view)
        {
            // True only for lists built on the tasks-with-timeline-and-hierarchy template whose
            // view type is HTML or GANTT. The type is upper-cased first, so "Html" also matches.
            if (list == null || view == null) return false;
            return (list.BaseTemplate == SPListTemplateType.TasksWithTimelineAndHierarchy && (view.Type.ToUpper() == "HTML" || view.Type.ToUpper() == "GANTT"));
        }

        #endregion Timeline

        #region Adding and Removing Fields to a View

        /// <param name="internalFieldId">Guid.ToString() of the internal field</param>
        public static ViewAddFieldResult AddFieldToView(SPView view, string internalFieldId)
        {
            // An order of -1 means append the field after the existing view fields.
            return AddFieldToView(view, internalFieldId, -1);
        }

        public static ViewAddFieldResult AddFieldToView(SPView view, Guid internalFieldId)
        {
            return AddFieldToView(view, internalFieldId.ToString(), -1);
        }

        public static ViewAddFieldResult AddFieldToView(SPView view, Guid internalFieldId, int order)
        {
            return AddFieldToView(view, internalFieldId.ToString(), order);
        }

        /// <summary>
        /// Adds a list field to the view's ViewFields and saves the view. The field is appended
        /// unless order names an existing position. ViewDoesNotAllowField and FieldAlreadyExists
        /// return before anything is changed or saved.
        /// </summary>
        public static ViewAddFieldResult AddFieldToView(SPView view, string internalFieldId, int order)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            Guid guidFieldId = Guid.Empty;
            // On failure TryParse leaves Guid.Empty, so an unparseable string and the all-empty
            // GUID are both refused by the next check.
            Guid.TryParse(internalFieldId, out guidFieldId);
            if (guidFieldId.Equals(Guid.Empty))
                throw new ArgumentException("Invalid field id, must be a valid GUID", "internalFieldId");

            SPList list = view.ParentList;
            if (list == null) throw new Exception("ParentList of the view is null");

            SPField field = null;
            try
            {
                // The field indexer throws for an unknown id; that exception is swallowed so that
                // every lookup failure surfaces as the single "cannot be found" exception below.
                field = list.Fields[guidFieldId];
            }
            catch { }

            if (field == null) throw new Exception(string.Format("Field cannot be found in list. Field: {0}; List: {1}", guidFieldId, list.Title));

            if (!view.AllowsField(field))
            {
                return ViewAddFieldResult.ViewDoesNotAllowField;
            }

            // Presence is tested by internal name, so adding a field that is already shown is
            // reported rather than duplicated.
            if (view.ViewFields.Exists(field.InternalName))
            {
                // Already there so bail out
                return ViewAddFieldResult.FieldAlreadyExists;
            }

            // Example: with fields [Title, Modified, Author], order 1 gives [Title, New, Modified,
            // Author]. Order 3, or any value of 3 or more, appends the field. Any negative order
            // also appends.
            if (order > -1)
            {
                // Specific placement in the view
                StringCollection fieldIds = view.ViewFields.ToStringCollection();

                // Create the index to the ID if it is not bigger than the count in the list
                if (order <= (fieldIds.Count - 1))
                {
                    // The internal name is inserted before the entry now at that index, pushing it
                    // and the later entries one place to the right.
                    fieldIds.Insert(order, field.InternalName);

                    // Remove all fields in the old order and then add them back in order
                    view.ViewFields.DeleteAll();
                    foreach (string idStr in fieldIds)
                    {
                        view.ViewFields.Add(idStr);
                    }
                }
                else
                {
                    // just add it to the end since the index was out of range of the collection
                    view.ViewFields.Add(field);
                }
            }
            else
            {
                // add to the end of the list
                view.ViewFields.Add(field);
            }

            // None of the ViewFields changes above are stored until Update runs.
            view.Update();
            return ViewAddFieldResult.FieldAdded;
        }

        public static ViewRemoveFieldResult RemoveFieldFromView(SPView view, Guid internalFieldId)
        {
            return RemoveFieldFromView(view, internalFieldId.ToString());
        }

        /// <summary>
        /// Removes a list field from the view and saves the view only if the field was shown. The
        /// GUID parsing and field lookup follow the same rules as AddFieldToView, including the
        /// swallowed indexer exception.
        /// </summary>
        public static ViewRemoveFieldResult RemoveFieldFromView(SPView view, string internalFieldId)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            Guid guidFieldId = Guid.Empty;
            Guid.TryParse(internalFieldId, out guidFieldId);
            if (guidFieldId.Equals(Guid.Empty))
                throw new ArgumentException("Invalid field id, must be a valid GUID", "internalFieldId");

            SPList list = view.ParentList;
            if (list == null) throw new Exception("ParentList of the view is null");

            SPField field = null;
            try
            {
                field = list.Fields[guidFieldId];
            }
            catch { }

            if (field == null) throw new Exception(string.Format("Field cannot be found in list. Field: {0}; List: {1}", guidFieldId, list.Title));

            // Presence is tested by internal name; when the field is absent, the view is left
            // unsaved and FieldWasNotPresent is returned.
            if (view.ViewFields.Exists(field.InternalName))
            {
                view.ViewFields.Delete(field);

                view.Update();
                return ViewRemoveFieldResult.FieldRemoved;
            }

            return ViewRemoveFieldResult.FieldWasNotPresent;
        }

        #endregion Adding and Removing Fields to a View

        #region Sort

        /// <summary>
        /// Replaces the whole OrderBy with the given entries, in the order given. A null or empty
        /// sequence leaves an empty OrderBy element. An unknown field name throws before
        /// SetViewQuery runs, so only the detached XElement was touched and the view keeps its old
        /// sort.
        /// </summary>
        public static void SetSortForView(SPView view, IEnumerable<FieldSortInfo> sortInfo)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            if (view.ParentList == null) throw new Exception("A view must be a part of a list.");

            // Count() walks the sequence once and the loop below walks it again. Null entries
            // count toward the limit of two but are skipped when the FieldRefs are built.
            if (sortInfo != null && sortInfo.Count() > 2)
                throw new Exception("Only two fields can be sorted on in a view.");

            XElement query = GetViewQuery(view);

            // Select the sort element of the query, add it if it doesn't already exist.
            XElement sortTag = query.Element("OrderBy");

            // Add it in if it doesn't yet exist
            if (sortTag == null)
            {
                sortTag = new XElement("OrderBy");
                query.Add(sortTag);
            }

            // Clear the sort set. We're re-doing it.
            sortTag.RemoveAll();

            if (sortInfo != null)
            {
                // Add the FieldRef's
                foreach (var sort in sortInfo)
                {
                    if (sort != null)
                    {
                        // ensure the field is contained in the fields
                        if (!view.ParentList.Fields.ContainsField(sort.FieldInternalName))
                            throw new Exception(string.Format("The field {0} is not contained in the list {1}", sort.FieldInternalName,
                                                              view.ParentList.Title));

                        // Example: FieldSortInfo("Modified", Descending) becomes a FieldRef with
                        // Name="Modified" and Ascending="FALSE". Any value other than Ascending
                        // writes FALSE.
                        XElement sortField = new XElement("FieldRef");
                        XAttribute sortFieldName = new XAttribute("Name", sort.FieldInternalName);
                        sortField.Add(sortFieldName);
                        XAttribute sortFieldOrder =
                            new XAttribute("Ascending", sort.Sort == SortDirection.Ascending ? "TRUE" : "FALSE");
                        sortField.Add(sortFieldOrder);
                        sortTag.Add(sortField);
                    }
                }
            }

            // The edited query is only copied back into view.Query here; Update then persists it.
            SetViewQuery(view, query);
            view.Update();
        }

        /// <summary>
        /// Reads the OrderBy FieldRefs back into FieldSortInfo objects in document order, filling
        /// FieldTitle from the list field. FieldRefs without a Name, or naming a field the list
        /// lacks, are skipped silently. A view without an OrderBy returns an empty list, not null.
        /// </summary>
        public static List<FieldSortInfo> GetSortInfoForView(SPView view)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            if (view.ParentList == null) throw new Exception("A view must be a part of a list.");

            XElement query = GetViewQuery(view);
            List<FieldSortInfo> retSorts = new List<FieldSortInfo>();

            // select OrderBy elements, this contains our sorting
            XElement sortTag = query.Element("OrderBy");
            if (sortTag == null)
                return retSorts;    // no sorting setup for this view

            var sortFields = sortTag.Elements("FieldRef");

            // Get the fields listed.
            foreach (var fieldTag in sortFields)
            {
                string fieldName = "";
                // A FieldRef with no Ascending attribute is read as ascending. Attribute names
                // are matched case-insensitively.
                SortDirection sortDir = SortDirection.Ascending;
                foreach (var attribute in fieldTag.Attributes())
                {
                    // Attribute names are lower-cased before comparing. Any Ascending value other
                    // than "true" in any case, such as "FALSE", "0" or an empty string, is read as
                    // descending.
                    if (attribute.Name.LocalName.ToLower() == "name")
                        fieldName = attribute.Value;
                    else if (attribute.Name.LocalName.ToLower() == "ascending")
                        sortDir = (attribute.Value.ToLower() == "true" ? SortDirection.Ascending : SortDirection.Descending);
                }

                // Check for empty since we have some problem with fields embedded in folders
                // The view query can be weird causing this. This protects from those situations.
                if (fieldName != "" && view.ParentList.Fields.ContainsField(fieldName))
                {
                    // Get the SPField and add to the collection
                    var spField = view.ParentList.Fields.GetFieldByInternalName(fieldName);
                    var fsInfo = new FieldSortInfo(fieldName, sortDir) {FieldTitle = FieldHelper.GetFullFieldTitle(spField)};
                    retSorts.Add(fsInfo);
                }
            }

            return retSorts;
        }

        /// <summary>
        /// Appends one FieldRef to the existing OrderBy and saves the view. GetSortInfoForView runs
        /// first, so a null view or a view without a list fails there before newSort is checked.
        /// </summary>
        public static void AddSortToView(SPView view, FieldSortInfo newSort)
        {
            var sortInfo = GetSortInfoForView(view);
            if (newSort == null) throw new ArgumentException("Sort info must be provided", "newSort");

            // The limit counts only the sorts GetSortInfoForView recognises: 0 or 1 existing sorts
            // are allowed, and 2 throws, so a successful call leaves at most two recognised
            // entries.
            if (sortInfo.Count > 1)
                throw new Exception("Only two sorts can be added to a view.");

            XElement query = GetViewQuery(view);
            var sorts = new List<FieldSortInfo>();

            // select OrderBy elements, this contains our sorting
            XElement sortTag = query.Element("OrderBy");

            // Add it in if it doesn't yet exist
            if (sortTag == null)
            {
                sortTag = new XElement("OrderBy");
                query.Add(sortTag);
            }

            // ensure the field is contained in the fields
            if (!view.ParentList.Fields.ContainsField(newSort.FieldInternalName))
                throw new Exception(string.Format("The field {0} is not contained in the list {1}", newSort.FieldInternalName, view.ParentList.Title));

            XElement sortField = new XElement("FieldRef");
            XAttribute sortFieldName = new XAttribute("Name", newSort.FieldInternalName);
            sortField.Add(sortFieldName);
            XAttribute sortFieldOrder = new XAttribute("Ascending", newSort.Sort == SortDirection.Ascending ? "TRUE" : "FALSE");
            sortField.Add(sortFieldOrder);
            sortTag.Add(sortField);

            // Update the view
            SetViewQuery(view, query);
            view.Update();
        }

        /// <summary>
        /// Converts the GUID to its string form and uses the string overload, which parses it back
        /// and looks the field up.
        /// </summary>
        public static void RemoveSortFromView(SPView view, Guid fieldId)
        {
            RemoveSortFromView(view, fieldId.ToString());
        }

        /// <summary>
        /// Uses the field's Id, so a field that belongs to a different list fails the lookup in the
        /// view's list.
        /// </summary>
        public static void RemoveSortFromView(SPView view, SPField field)
        {
            if (field == null) throw new ArgumentException("The field cannot be null", "field");
            RemoveSortFromView(view, field.Id.ToString());
        }

        /// <summary>
        /// Removes the OrderBy FieldRef whose Name equals the field's internal name, then saves.
        /// The id must parse to a non-empty GUID and exist in the view's list, or a plain Exception
        /// is thrown.
        /// </summary>
        public static void RemoveSortFromView(SPView view, string internalFieldId)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            if (view.ParentList == null) throw new Exception("A view must be a part of a list.");

            Guid fieldId = Guid.Empty;
            Guid.TryParse(internalFieldId, out fieldId);
            if (fieldId.Equals(Guid.Empty)) throw new Exception("Field id is not a valid GUID");

            SPField field = null;
            try
            {
                field = view.ParentList.Fields[fieldId];
            }
            catch
            {
            }

            if (field == null) throw new Exception(string.Format("Field by ID {0} cannot be found in list {1}", fieldId.ToString(), view.ParentList.Title));

            var pre = view.Query;
            XElement query = GetViewQuery(view);

            // Select the sort element of the query
            XElement sortTag = query.Element("OrderBy");

            // Nothing to remove if there is no sort element
            if (sortTag == null)
            {
                // Without an OrderBy element, the method returns without calling Update, so the
                // view is not saved.
                return;
            }

            var sortFields = sortTag.Elements("FieldRef");
            XElement foundElem = null;
            // The break only leaves the attribute loop, so the outer loop keeps going and
            // foundElem ends up as the last matching FieldRef. If a field is listed twice, only
            // that last entry is removed. Name is compared case-sensitively here, unlike in
            // GetSortInfoForView.
            foreach (var sortField in sortFields)
            {
                foreach (var attribute in sortField.Attributes())
                {
                    if (attribute.Name.LocalName == "Name" && attribute.Value == field.InternalName)
                    {
                        foundElem = sortField;
                        break;
                    }
                }
            }

            // Removal waits until the loop is done, so the lazily enumerated Elements sequence is
            // not changed while it is being walked. If no FieldRef matched, the query is written
            // back unchanged and the view is still updated.
            if (foundElem != null)
            {
                foundElem.Remove();
            }

            SetViewQuery(view, query);
            view.Update();
        }

        /// <summary>
        /// Same removal as RemoveSortFromView, but the field is found by internal name. The
        /// ArgumentException that GetFieldByInternalName throws for an unknown name is swallowed
        /// and replaced by the exception below.
        /// </summary>
        public static void RemoveSortFromViewByInternalFieldName(SPView view, string internalFieldName)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            if (view.ParentList == null) throw new Exception("A view must be a part of a list.");

            SPField field = null;
            try
            {
                field = view.ParentList.Fields.GetFieldByInternalName(internalFieldName);
            }
            catch
            {
            }

            if (field == null) throw new Exception(string.Format("Field by ID {0} cannot be found in list {1}", internalFieldName, view.ParentList.Title));

            var pre = view.Query;
            XElement query = GetViewQuery(view);

            // Select the sort element of the query
            XElement sortTag = query.Element("OrderBy");

            // Nothing to remove if there is no sort element
            if (sortTag == null)
            {
                return;
            }

            var sortFields = sortTag.Elements("FieldRef");
            XElement foundElem = null;
            foreach (var sortField in sortFields)
            {
                foreach (var attribute in sortField.Attributes())
                {
                    if (attribute.Name.LocalName == "Name" && attribute.Value == field.InternalName)
                    {
                        foundElem = sortField;
                        break;
                    }
                }
            }

            if (foundElem != null)
            {
                foundElem.Remove();
            }

            SetViewQuery(view, query);
            view.Update();
        }

        /// <summary>
        /// Counts every FieldRef under OrderBy, including those that GetSortInfoForView would skip,
        /// so the two counts can differ.
        /// </summary>
        public static int GetNumberOfSortColumnsSet(SPView view)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            XElement query = GetViewQuery(view);

            // select OrderBy elements, this contains our sorting
            XElement sortTag = query.Element("OrderBy");
            if (sortTag == null)
                return 0;    // no sorting setup for this view

            var sortFields = sortTag.Elements("FieldRef");

            return (sortFields == null) ? 0 : sortFields.Count();
        }
        # endregion Sort

        #region Filter
        /// <summary>
        /// Get filters from the provided querystring collection
        /// </summary>
        /// <param name="queryStringValues">NameValueCollection from querystring</param>
        /// <example>
        ///     var querystring = SPContext.Current.Request.QueryString;
        ///     var webPartFilters = ViewHelper.ParseViewFilterURL(querystring);
        /// </example>
        public static Dictionary<string, FilterOperation> ParseViewFilterURL(NameValueCollection queryStringValues)
        {
            // Delegates to GetFilterOperationsFromUrl, so the ordering and duplicate rules
            // described there apply, including a null result.
            return GetFilterOperationsFromUrl(queryStringValues);
        }
        #endregion Filter

        #region View


        /// <summary>
        /// Titles are compared after ToLowerInvariant, so "Tasks" matches "TASKS". The first view
        /// in collection order wins, and null is returned when none matches.
        /// </summary>
        public static SPView GetViewByName(SPList list, string name)
        {
            foreach(SPView view in list.Views)
            {
                if (view.Title.ToLowerInvariant().Equals(name.ToLowerInvariant()))
                {
                    return view;
                }
            }
            return null;
        }
        /// <summary>
        ///  Copies a view and creates a new copy with the suppied properties
        /// </summary>
        /// <param name="list">Parent list of the view</param>
        /// <param name="view">Source view to copy</param>
        /// <param name="newName">New view name</param>
        /// <param name="personalize">True to make it a personal view</param>
        public static SPView CopyView(SPList list, SPView view, string newName, bool personalize)
        {
            StringCollection viewFields = new StringCollection();
            // Create the new view
            foreach (var field in view.ViewFields)
            {
                viewFields.Add(field.ToString());
            }
            Microsoft.SharePoint.SPViewCollection.SPViewType viewType;
            // The view type string is turned into an SPViewType member name by upper-casing the
            // first character and lower-casing the rest: "HTML" becomes Html, "GANTT" becomes
            // Gantt and "CALENDAR" becomes Calendar. Enum.Parse throws ArgumentException if the
            // result names no member.
            viewType = (Microsoft.SharePoint.SPViewCollection.SPViewType)Enum.Parse(typeof(Microsoft.SharePoint.SPViewCollection.SPViewType), view.Type[0].ToString().ToUpper() + view.Type.Substring(1).ToLower());

            SPView spView = list.Views.Add(newName, viewFields, view.Query, view.RowLimit, view.Paged, false, viewType, personalize);

            // Views.Add has already created the view; the properties set from here on are only
            // stored by the Update call at the end.
            spView.Aggregations = view.Aggregations;
            spView.CalendarSettings = view.CalendarSettings;
            spView.ContentTypeId = view.ContentTypeId;
            spView.Formats = view.Formats;
            spView.GroupByFooter = view.GroupByFooter;
            spView.GroupByHeader = view.GroupByHeader;
            spView.IncludeRootFolder = view.IncludeRootFolder;
            spView.InlineEdit = view.InlineEdit;
            spView.Joins = view.Joins;
            spView.JS = view.JS;
            spView.JSLink = view.JSLink;
            spView.Method = view.Method;
            spView.OpenApplicationExtension = view.OpenApplicationExtension;
            spView.ParameterBindings = view.ParameterBindings;
            spView.ProjectedFields = view.ProjectedFields;
            spView.RowLimitExceeded = view.RowLimitExceeded;
            spView.Scope = view.Scope;
            spView.TabularView = view.TabularView;
            spView.ViewBody = view.ViewBody;
            spView.ViewData = view.ViewData;
            spView.ViewEmpty = view.ViewEmpty;
            spView.ViewFooter = view.ViewFooter;
            spView.ViewHeader = view.ViewHeader;
            spView.Update();

            return spView;
        }

        /// <summary>
        /// Gets the URL for the provided view
        /// </summary>
        /// <param name="view">The SPView to get</param>
        /// <param name="absolute">Returns an absolute URL if true</param>
        public static string GetURLForView(SPView view, bool absolute)
        {
            if (view == null) return "";
            StringBuilder result = new StringBuilder();
            if (absolute)
            {
                result.Append(view.ParentList.ParentWeb.Url.TrimEnd('/'));
            }
            else
            {
                result.Append(view.ParentList.ParentWeb.ServerRelativeUrl.TrimEnd('/'));
            }
            // Personal views point at the list root folder's PersonalViews.aspx page, with
            // ShowWebPart set to the view's ID.
            if (view.PersonalView)
            {
                result.Append("/");
                result.Append(view.ParentList.RootFolder.Url.TrimEnd('/').TrimStart('/'));
                result.AppendFormat("/PersonalViews.aspx?PageView=Personal&ShowWebPart={0}", view.ID);
            }
            else
            {
                result.AppendFormat("/{0}", view.Url.TrimStart('/'));
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns the view fields with their associated display names
        /// </summary>
        public static List<ViewFieldInfo> GetViewFields(SPView view)
        {
            if (view == null) throw new ArgumentException("View cannot be empty when trying to retrieve view fields", "view");

            SPList list = view.ParentList;
            SPField field = null;
            var ret = new List<ViewFieldInfo>();
            foreach (string fieldName in view.ViewFields)
            {
                field = list.Fields.GetFieldByInternalName(fieldName);

                ret.Add(new ViewFieldInfo()
                            {
                                FieldDisplayName = FieldHelper.GetFullFieldTitle(field),
                                FieldInternalName = field.InternalName
                            });
            }

            return ret;
        }

        /// <summary>
        /// Sets the active view fields for the view
        /// </summary>
        /// <param name="internalFieldsNamesInOrder">Field names should be in display order</param>
        public static void SetViewFields(SPView view, List<string> internalFieldsNamesInOrder)
        {
            if (view == null) throw new ArgumentException("View cannot be empty when trying to set view fields", "view");

            // Both null and empty input throw before DeleteAll runs, so this method never saves a
            // view with no fields.
            if (internalFieldsNamesInOrder == null || (internalFieldsNamesInOrder != null && internalFieldsNamesInOrder.Count == 0)) throw new ArgumentException("A view must have at least 1 field", "internalFieldsNamesInOrder");

            var viewFields = view.ViewFields;
            viewFields.DeleteAll();

            foreach (string fieldInternalName in internalFieldsNamesInOrder)
            {
                viewFields.Add(fieldInternalName);
            }

            view.Update();
        }
        #endregion View

        #region Helpers
        /// <summary>
        /// Maps each filtered field name to a FilterOperation built from the query-string pairs
        /// FilterFieldN/FilterValueN (single value) and FilterFieldsN/FilterValuesN (multiple
        /// values). Keys are read in AllKeys order, and a value key whose field key has not yet
        /// been seen makes the whole result null. Keys matching none of the prefixes are ignored.
        /// </summary>
        private static Dictionary<string, FilterOperation> GetFilterOperationsFromUrl(NameValueCollection queryStringValues)
        {
            var fieldNamesByIndex = new Dictionary<int, string>();
            var filtersByField = new Dictionary<string, FilterOperation>();
            Type type = typeof(FilterOperation);
            foreach (string queryKey in queryStringValues.AllKeys)
            {
                if (!string.IsNullOrEmpty(queryKey))
                {
                    int multiFieldIndex;
                    string multiFieldName;
                    // The plural prefix is tested first because "FilterField" is also a prefix of
                    // "FilterFields"; reversing the order would send plural keys down the
                    // single-value branch.
                    if (queryKey.StartsWith("FilterFields", StringComparison.Ordinal))
                    {
                        // Only the key's last character is parsed as the index. "FilterField3"
                        // gives 3, "FilterField12" gives 2, and a last character that is not a
                        // digit throws FormatException. Only the first value of the key is used.
                        multiFieldIndex = int.Parse(queryKey.Substring(queryKey.Length - 1), CultureInfo.InvariantCulture);
                        multiFieldName = queryStringValues.GetValues(queryKey)[0];
                        if (multiFieldName != null)
                        {
                            // The single and plural field keys share one index table, so
                            // FilterField1 and FilterFields1 together make Add throw
                            // ArgumentException.
                            fieldNamesByIndex.Add(multiFieldIndex, multiFieldName);
                        }
                    }
                    else
                    {
                        string fieldName;
                        int fieldIndex;
                        if (queryKey.StartsWith("FilterField", StringComparison.Ordinal))
                        {
                            fieldIndex = int.Parse(queryKey.Substring(queryKey.Length - 1), CultureInfo.InvariantCulture);
                            fieldName = queryStringValues.GetValues(queryKey)[0];
                            if (fieldName != null)
                            {
                                fieldNamesByIndex.Add(fieldIndex, fieldName);
                            }
                        }
                        else
                        {
                            int valueIndex;
                            // As with the field keys, the plural "FilterValues" is tested before
                            // "FilterValue", which is its prefix.
                            if (queryKey.StartsWith("FilterValues", StringComparison.Ordinal))
                            {
                                valueIndex = int.Parse(queryKey.Substring(queryKey.Length - 1), CultureInfo.InvariantCulture);
                                // A value can only be paired with a field index already recorded
                                // from an earlier key; otherwise the parse gives up and returns
                                // null.
                                if (!fieldNamesByIndex.ContainsKey(valueIndex))
                                {
                                    return null;
                                }
                                string valueFieldName = fieldNamesByIndex[valueIndex];
                                if (!filtersByField.ContainsKey(valueFieldName))
                                {
                                    // A multi-value filter keeps the raw first value string, marks
                                    // the operation as "In", and keeps the first entry if the
                                    // field appears again.
                                    var item = new FilterOperation
                                                   {
                                                       FilterValue = queryStringValues.GetValues(queryKey)[0],
                                                       OperationType = "In"
                                                   };
                                    // IsFromQueryString and IsMultipleFilter are non-public
                                    // instance properties of FilterOperation, so they are found
                                    // and set through reflection.
                                    PropertyInfo isFromQueryStringProperty = type.GetProperty("IsFromQueryString", BindingFlags.NonPublic | BindingFlags.Instance);
                                    PropertyInfo isMultipleFilterProperty = type.GetProperty("IsMultipleFilter", BindingFlags.NonPublic | BindingFlags.Instance);
                                    isFromQueryStringProperty.SetValue(item, true, null);
                                    isMultipleFilterProperty.SetValue(item, true, null);
                                    filtersByField.Add(valueFieldName, item);
                                }
                                continue;
                            }
                            if (queryKey.StartsWith("FilterValue", StringComparison.Ordinal))
                            {
                                valueIndex = int.Parse(queryKey.Substring(queryKey.Length - 1), CultureInfo.InvariantCulture);
                                if (!fieldNamesByIndex.ContainsKey(valueIndex))
                                {
                                    return null;
                                }
                                string valueFieldName = fieldNamesByIndex[valueIndex];
                                // Single-value filters leave OperationType unset and only mark the
                                // operation as coming from the query string.
                                var operation = new FilterOperation {FilterValue = queryStringValues.GetValues(queryKey)[0]};
                                PropertyInfo isFromQueryStringProperty = type.GetProperty("IsFromQueryString", BindingFlags.NonPublic | BindingFlags.Instance);
                                isFromQueryStringProperty.SetValue(operation, true, null);
                                // Unlike the multi-value branch, there is no ContainsKey guard
                                // here, so two single values resolving to the same field make Add
                                // throw ArgumentException.
                                filtersByField.Add(valueFieldName, operation);
                            }
                        }
                    }
                }
            }
            return filtersByField;
        }

        /// <summary>
        /// The inverse of GetViewQuery: only the wrapper's inner XML is stored. Example: a Query
        /// root holding Where and an empty OrderBy is stored as just those two elements. A null
        /// element clears the query to an empty string.
        /// </summary>
        private static void SetViewQuery(SPView view, XElement queryElement)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            if (queryElement == null)
            {
                view.Query = "";
                return;
            }

            XmlReader reader = queryElement.CreateReader();
            reader.MoveToContent();
            // MoveToContent puts the reader on the Query element, so ReadInnerXml returns its
            // children without the wrapper tags.
            view.Query = reader.ReadInnerXml();
        }

        private static XElement GetViewQuery(SPView view)
        {
            if (view == null) throw new ArgumentException("View cannot be null", "view");

            // view.Query holds sibling CAML elements with no root, so they are wrapped in a single
            // Query element before parsing. Malformed query markup makes XDocument.Parse throw
            // XmlException.
            string queryXML = string.Format("<Query>{0}</Query>", view.Query);
            //get our actual document
            var query = XDocument.Parse(queryXML);

            // The returned element belongs to a freshly parsed document; changes to it reach the
            // view only through SetViewQuery.
            return query.Element("Query");
        }

        /// <summary>
        /// Builds a lookup-typed dummy field named after the node's Name attribute, with
        /// CountRelated set. The name is null when the attribute is absent.
        /// </summary>
        private static SPField GetProjectedFieldFromXml(SPFieldCollection spFieldCol, XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            string fieldName = GetNamedStringItem(node, "Name");

            return new SPFieldDummyProjected(spFieldCol, "Lookup", fieldName) { CountRelated = true };
        }

        /// <summary>
        /// GetNamedItem matches the attribute name exactly, case included; a missing attribute
        /// yields null rather than an empty string.
        /// </summary>
        private static string GetNamedStringItem(XmlNode node, string attributeName)
        {
            XmlAttributeCollection attributes = node.Attributes;
            XmlNode item = attributes.GetNamedItem(attributeName);
            if (item == null)
            {
                return null;
            }
            return item.Value;
        }
        #endregion Helpers
    }



    /// <summary>
    /// Pairs a view field's internal name with its full display title; GetViewFields produces these
    /// in the view's field order.
    /// </summary>
    public class ViewFieldInfo
    {
        public ViewFieldInfo()
        { }

        /// <summary>
        /// Internal field name
        /// </summary>
        public string FieldInternalName{ get; set; }

        /// <summary>
        /// Display name
        /// </summary>
        public string FieldDisplayName { get; set; }
    }

    /// <summary>
    /// One sort entry: the field's internal name and its direction. FieldTitle is filled only by
    /// GetSortInfoForView; entries passed to SetSortForView or AddSortToView use only the name and
    /// direction.
    /// </summary>
    public class FieldSortInfo
    {
        public FieldSortInfo(string fieldInternalName, SortDirection sort)
        {
            FieldInternalName = fieldInternalName;
            Sort = sort;
        }

        public string FieldTitle { get; set;}
        public string FieldInternalName { get; set; }
        public SortDirection Sort { get; set; }

        /// <summary>
        /// Read-only and derived from Sort, so it always agrees with the stored direction.
        /// </summary>
        public bool SortAscending
        {
            get { return Sort == SortDirection.Ascending; }
        }

        /// <summary>
        /// Read-only and derived from Sort; it is true exactly when Sort is Descending.
        /// </summary>
        public bool SortDescending
        {
            get { return Sort == SortDirection.Descending; }
        }
    }
}
