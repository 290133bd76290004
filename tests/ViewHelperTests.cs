using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Web;
using FenraTix.SP2013.Lists.Views;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebPartPages;
using Xunit;

namespace FenraTix.Tests
{
    public class ViewHelperTests
    {
        /// <summary>A list "Tasks" at http://farm/sites/team with a few fields and the public view "All Items" (Title, Status).</summary>
        static SPList NewList(SPListTemplateType template = SPListTemplateType.GenericList)
        {
            // Web, list and fields are built by hand. Each field below is shaped for one rule that
            // FieldRules checks.
            var site = new SPSite(Guid.NewGuid(), "http://farm/sites/team");
            var web = new SPWeb(site, Guid.NewGuid(), "http://farm/sites/team");
            var list = web.Lists[web.Lists.Add("Tasks", "", template)];
            list.EnableAttachments = false;
            var f = list.Fields;
            f.Add(new SPField(f, "Text", "Title"));
            // AuthoringInfo is appended to the shown title, giving "Status (task)" in sort and
            // view field titles.
            f.Add(new SPField(f, "Text", "Status") { AuthoringInfo = "(task)" });
            f.Add(new SPFieldMultiLineText(f, "Note", "Body"));
            // A lookup that counts related items is filterable and sortable, but it is not
            // groupable.
            f.Add(new SPFieldLookup(f, "Lookup", "Customer") { CountRelated = true });
            f.Add(new SPFieldComputed(f, "Computed", "Edit"));
            f.Add(new SPFieldComputed(f, "Computed", "Content Type") { InternalName = "ContentType" });
            // Hidden, Attachments and Internal (ShowInViewForms false) are refused by every rule
            // and left out of ViewColumnsInfo.
            f.Add(new SPField(f, "Text", "Secret") { Hidden = true });
            f.Add(new SPField(f, "Attachments", "Attachments"));
            // Due is not filterable in an ordinary view.
            // FieldsFilterableWithoutRecurrenceNeedARecurrenceView shows when it becomes
            // filterable.
            f.Add(new SPField(f, "DateTime", "Due") { Filterable = false, FilterableNoRecurrence = true });
            f.Add(new SPField(f, "Text", "Internal") { ShowInViewForms = false });
            f.Add(new SPField(f, "File", "Name") { InternalName = "FileLeafRef" });
            // Arguments are the name, the fields, an empty query, a row limit of 30, paged, made
            // the default, an HTML view, and not personal. CopyView is checked against the 30 and
            // the HTML type.
            list.Views.Add("All Items", new StringCollection { "Title", "Status" }, "", 30, true, true, SPViewCollection.SPViewType.Html, false);
            return list;
        }

        /// <summary>
        /// Called anew at each step instead of keeping one SPView, so each check reads the view
        /// back through the list.
        /// </summary>
        static SPView AllItems(SPList list)
        {
            return list.Views["All Items"];
        }

        static Guid Id(SPList list, string internalName)
        {
            return list.Fields.GetFieldByInternalName(internalName).Id;
        }

        static string[] Names(SPView view)
        {
            return view.ViewFields.Cast<string>().ToArray();
        }

        [Fact]
        public void AddsAndRemovesFieldsOfAView()
        {
            var list = NewList();

            // Order 0 puts Body first. With no order given, Customer is appended after the
            // existing fields.
            Assert.Equal(ViewAddFieldResult.FieldAdded, ViewHelper.AddFieldToView(AllItems(list), Id(list, "Body"), 0));
            Assert.Equal(ViewAddFieldResult.FieldAdded, ViewHelper.AddFieldToView(AllItems(list), Id(list, "Customer")));
            Assert.Equal(new[] { "Body", "Title", "Status", "Customer" }, Names(AllItems(list)));
            // The string overload takes the field id as text. Adding a field already present
            // leaves the view unchanged.
            Assert.Equal(ViewAddFieldResult.FieldAlreadyExists, ViewHelper.AddFieldToView(AllItems(list), Id(list, "Body").ToString()));
            Assert.Equal(ViewAddFieldResult.ViewDoesNotAllowField, ViewHelper.AddFieldToView(AllItems(list), Id(list, "Secret")));

            Assert.Equal(ViewRemoveFieldResult.FieldRemoved, ViewHelper.RemoveFieldFromView(AllItems(list), Id(list, "Body")));
            Assert.Equal(ViewRemoveFieldResult.FieldWasNotPresent, ViewHelper.RemoveFieldFromView(AllItems(list), Id(list, "Body")));
            Assert.Equal(new[] { "Title", "Status", "Customer" }, Names(AllItems(list)));
        }

        /// <summary>
        /// Order is the index the field is inserted at. In the two-field view, 1 lands between
        /// Title and Status and 2 is the end.
        /// </summary>
        [Theory]
        [InlineData(1, new[] { "Title", "Body", "Status" })]
        [InlineData(2, new[] { "Title", "Status", "Body" })]
        public void AddsAFieldAtItsPlaceOrAtTheEnd(int order, string[] expected)
        {
            var list = NewList();
            ViewHelper.AddFieldToView(AllItems(list), Id(list, "Body"), order);
            Assert.Equal(expected, Names(AllItems(list)));
        }

        [Theory]
        [InlineData("not a guid", typeof(ArgumentException))]
        [InlineData("9d5a0f7e-1b7c-4d3e-8f21-0c6b5e4a3d21", typeof(Exception))]
        public void AddAndRemoveRefuseABadFieldId(string fieldId, Type error)
        {
            var list = NewList();
            Assert.IsType(error, Record.Exception(() => ViewHelper.AddFieldToView(AllItems(list), fieldId)));
            Assert.IsType(error, Record.Exception(() => ViewHelper.RemoveFieldFromView(AllItems(list), fieldId)));
            // The refused calls leave the view's fields as they were.
            Assert.Equal(new[] { "Title", "Status" }, Names(AllItems(list)));
        }

        [Fact]
        public void SetsReadsAddsRemovesAndCountsSorts()
        {
            var list = NewList();
            ViewHelper.SetSortForView(AllItems(list), new[] { new FieldSortInfo("Status", SortDirection.Ascending), new FieldSortInfo("Title", SortDirection.Descending) });

            var sorts = ViewHelper.GetSortInfoForView(AllItems(list));
            Assert.Equal(new[] { "Status (task)", "Title" }, sorts.Select(s => s.FieldTitle));
            Assert.True(sorts[0].SortAscending);
            Assert.True(sorts[1].SortDescending);
            // A view holds at most two sorts, so a third is refused.
            Assert.Throws<Exception>(() => ViewHelper.AddSortToView(AllItems(list), new FieldSortInfo("Body", SortDirection.Ascending)));

            ViewHelper.RemoveSortFromView(AllItems(list), Id(list, "Status"));
            ViewHelper.AddSortToView(AllItems(list), new FieldSortInfo("Customer", SortDirection.Ascending));
            // Removing Status leaves Title, and the new sort is appended after it.
            Assert.Equal(new[] { "Title", "Customer" }, ViewHelper.GetSortInfoForView(AllItems(list)).Select(s => s.FieldInternalName));
            ViewHelper.RemoveSortFromViewByInternalFieldName(AllItems(list), "Title");
            Assert.Equal(1, ViewHelper.GetNumberOfSortColumnsSet(AllItems(list)));
            // With no filter, Query holds only the OrderBy, with ascending written as TRUE.
            Assert.Equal("<OrderBy><FieldRef Name=\"Customer\" Ascending=\"TRUE\" /></OrderBy>", AllItems(list).Query);
        }

        [Theory]
        [InlineData("<Where><Eq><FieldRef Name=\"Status\" /><Value Type=\"Text\">Done</Value></Eq></Where>", "<Where><Eq><FieldRef Name=\"Status\" /><Value Type=\"Text\">Done</Value></Eq></Where><OrderBy><FieldRef Name=\"Title\" Ascending=\"TRUE\" /></OrderBy>")]
        [InlineData("<OrderBy><FieldRef Name=\"Status\" /><FieldRef Name=\"Body\" /></OrderBy>", "<OrderBy><FieldRef Name=\"Title\" Ascending=\"TRUE\" /></OrderBy>")]
        public void SetSortKeepsTheFilterAndReplacesTheSorts(string query, string expected)
        {
            var list = NewList();
            var view = AllItems(list);
            view.Query = query;
            view.Update();
            ViewHelper.SetSortForView(AllItems(list), new[] { new FieldSortInfo("Title", SortDirection.Ascending) });
            Assert.Equal(expected, AllItems(list).Query);
        }

        [Fact]
        public void SortsOfFieldsNotInTheListAreCountedButNotRead()
        {
            var list = NewList();
            var view = AllItems(list);
            // Gone is not a list field, so GetSortInfoForView skips it while the count still
            // includes it. A FieldRef with no Ascending reads as ascending.
            view.Query = "<OrderBy><FieldRef Name=\"Gone\" Ascending=\"TRUE\" /><FieldRef Name=\"Status\" /></OrderBy>";
            view.Update();
            var sorts = ViewHelper.GetSortInfoForView(AllItems(list));
            Assert.Equal("Status", sorts.Single().FieldInternalName);
            Assert.Equal(SortDirection.Ascending, sorts.Single().Sort);
            Assert.Equal(2, ViewHelper.GetNumberOfSortColumnsSet(AllItems(list)));
        }

        [Fact]
        public void SortsAreRefusedPastTwoOrOnAFieldNotInTheList()
        {
            var list = NewList();
            var three = new[] { "Title", "Status", "Body" }.Select(n => new FieldSortInfo(n, SortDirection.Ascending));
            // Three sorts exceed the limit of two. A field not in the list is refused too.
            Assert.Throws<Exception>(() => ViewHelper.SetSortForView(AllItems(list), three));
            Assert.Throws<Exception>(() => ViewHelper.SetSortForView(AllItems(list), new[] { new FieldSortInfo("Gone", SortDirection.Ascending) }));
            Assert.Throws<Exception>(() => ViewHelper.AddSortToView(AllItems(list), new FieldSortInfo("Gone", SortDirection.Ascending)));
            Assert.Throws<Exception>(() => ViewHelper.RemoveSortFromViewByInternalFieldName(AllItems(list), "Gone"));
            // Each refusal leaves the query unwritten, not half-changed.
            Assert.Equal("", AllItems(list).Query);
        }

        static bool Flag(FilterOperation op, string name)
        {
            // These flags are not public. A renamed property makes GetProperty return null, and
            // this line throws.
            return (bool)typeof(FilterOperation).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(op);
        }

        /// <summary>
        /// FilterField/FilterValue gives a plain filter with no operation.
        /// FilterFields/FilterValues gives an "In" filter, with values joined by ";#" (here
        /// URL-encoded). Two multiple filters on one field keep the first value.
        /// </summary>
        [Theory]
        [InlineData("FilterField1=Status&FilterValue1=Done", "Done", null, false)]
        [InlineData("FilterFields2=Status&FilterValues2=Done%3B%23Open", "Done;#Open", "In", true)]
        [InlineData("FilterFields1=Status&FilterValues1=Done&FilterFields2=Status&FilterValues2=Open", "Done", "In", true)]
        [InlineData("FilterField12=Status&FilterValue2=Done", "Done", null, false)]
        public void ParsesFiltersFromAQueryString(string queryString, string value, string operation, bool multiple)
        {
            var filters = ViewHelper.ParseViewFilterURL(HttpUtility.ParseQueryString(queryString));
            var op = filters["Status"];
            Assert.Single(filters);
            Assert.Equal(value, op.FilterValue);
            Assert.Equal(operation, op.OperationType);
            Assert.True(Flag(op, "IsFromQueryString"));
            Assert.Equal(multiple, Flag(op, "IsMultipleFilter"));
        }

        [Theory]
        [InlineData("FilterValue1=Done")]
        [InlineData("FilterField1=Status&FilterValues2=Done")]
        public void AFilterValueWithNoFieldGivesNull(string queryString)
        {
            Assert.Null(ViewHelper.ParseViewFilterURL(HttpUtility.ParseQueryString(queryString)));
        }

        [Fact]
        public void FindsCopiesAndLinksViews()
        {
            var list = NewList();
            var view = AllItems(list);
            view.Query = "<Where><IsNotNull><FieldRef Name=\"Status\" /></IsNotNull></Where>";
            view.JSLink = "tasks.js";
            view.TabularView = true;
            view.Update();

            // Views are found by name regardless of case. An unknown name gives null.
            Assert.Equal(view.ID, ViewHelper.GetViewByName(list, "ALL ITEMS").ID);
            Assert.Null(ViewHelper.GetViewByName(list, "Mine"));

            // The last argument makes the copy personal. The copy keeps fields, query, type, row
            // limit, JSLink and TabularView, and gets a new ID.
            var copy = ViewHelper.CopyView(list, AllItems(list), "My Items", true);
            var stored = ViewHelper.GetViewByName(list, "My Items");
            Assert.Equal(copy.ID, stored.ID);
            Assert.NotEqual(view.ID, stored.ID);
            Assert.Equal(new[] { "Title", "Status" }, Names(stored));
            Assert.Equal(view.Query, stored.Query);
            Assert.Equal("HTML", stored.Type);
            Assert.Equal(30u, stored.RowLimit);
            Assert.Equal("tasks.js", stored.JSLink);
            Assert.True(stored.TabularView);
            Assert.True(stored.PersonalView);
        }

        [Theory]
        [InlineData(false, true, "http://farm/sites/team/Lists/Tasks/AllItems.aspx")]
        [InlineData(false, false, "/sites/team/Lists/Tasks/AllItems.aspx")]
        [InlineData(true, false, "/sites/team/Lists/Tasks/PersonalViews.aspx?PageView=Personal&ShowWebPart={0}")]
        public void GivesTheUrlOfAView(bool personal, bool absolute, string expected)
        {
            var list = NewList();
            var view = personal ? ViewHelper.CopyView(list, AllItems(list), "Mine", true) : AllItems(list);
            Assert.Equal(string.Format(expected, view.ID), ViewHelper.GetURLForView(view, absolute));
        }

        [Fact]
        public void GetsAndSetsViewFields()
        {
            var list = NewList();
            ViewHelper.SetViewFields(AllItems(list), new List<string> { "Status", "Body" });
            var fields = ViewHelper.GetViewFields(AllItems(list));
            Assert.Equal(new[] { "Status", "Body" }, fields.Select(f => f.FieldInternalName));
            Assert.Equal(new[] { "Status (task)", "Body" }, fields.Select(f => f.FieldDisplayName));
            // An empty field list is refused, and the fields set before stay.
            Assert.Throws<ArgumentException>(() => ViewHelper.SetViewFields(AllItems(list), new List<string>()));
            Assert.Equal(new[] { "Status", "Body" }, Names(AllItems(list)));
        }

        [Fact]
        public void ReadsProjectedFields()
        {
            var list = NewList();
            var view = AllItems(list);
            // With no projected fields the result is empty, not null.
            Assert.Empty(ViewHelper.GetProjectedFields(view).Fields);
            view.ProjectedFields = "<Field Name=\"CustomerCity\" Type=\"Lookup\" List=\"Customer\" ShowField=\"City\" /><Field Name=\"CustomerZip\" Type=\"Lookup\" List=\"Customer\" ShowField=\"Zip\" />";

            var info = ViewHelper.GetProjectedFields(view);
            Assert.Equal(new[] { "CustomerCity", "CustomerZip" }, info.Fields.Select(ViewHelper.GetInternalName));
            // FieldNames maps each projected field's name to true.
            Assert.True(info.FieldNames["CustomerZip"]);
            Assert.False(ViewHelper.IsFieldGroupable(info.Fields[0], view));
        }

        /// <summary>
        /// Columns are groupable, filterable, sortable, shown. A multi-line note can't be grouped
        /// or sorted. Computed Edit and the unfilterable Due can't be filtered.
        /// </summary>
        [Theory]
        [InlineData("Title", true, true, true, true)]
        [InlineData("Body", false, true, false, true)]
        [InlineData("Customer", false, true, true, true)]
        [InlineData("Edit", true, false, true, true)]
        [InlineData("ContentType", true, true, true, true)]
        [InlineData("Due", true, false, true, true)]
        [InlineData("Secret", false, false, false, false)]
        [InlineData("Attachments", false, false, false, false)]
        [InlineData("Internal", false, false, false, false)]
        public void FieldRules(string internalName, bool groupable, bool filterable, bool sortable, bool show)
        {
            var list = NewList();
            var field = list.Fields.GetFieldByInternalName(internalName);
            var view = AllItems(list);
            Assert.Equal(groupable, ViewHelper.IsFieldGroupable(field, view));
            Assert.Equal(filterable, ViewHelper.IsFieldFilterable(field, view));
            Assert.Equal(sortable, ViewHelper.IsFieldSortable(field, view));
            Assert.Equal(show, ViewHelper.ShowFieldInView(field, view));
        }

        [Theory]
        [InlineData(true, 1, true)]
        [InlineData(false, 1, false)]
        [InlineData(true, 0, false)]
        public void ParentLeafNameShowsOnlyWithConvertersAndConversionsOn(bool conversionsEnabled, int converters, bool show)
        {
            var list = NewList();
            var web = list.ParentWeb.Site.WebApplication;
            web.DocumentConversionsEnabled = conversionsEnabled;
            // Zero repeats adds no converter, so the field stays hidden even with conversions on.
            web.DocumentConverters.AddRange(Enumerable.Repeat("docx to html", converters));
            // The field is given the built-in ParentLeafName id, because the rule and the lookup
            // below go by that id.
            list.Fields.Add(new SPField(list.Fields, "Text", "ParentLeafName") { Id = SPBuiltInFieldId.ParentLeafName });
            Assert.Equal(show, ViewHelper.ShowFieldInView(list.Fields[SPBuiltInFieldId.ParentLeafName], AllItems(list)));
        }

        [Theory]
        [InlineData(SPListTemplateType.DocumentLibrary, false)]
        [InlineData(SPListTemplateType.GenericList, true)]
        public void FileNamesAreNotGroupedInALibrary(SPListTemplateType template, bool groupable)
        {
            var list = NewList(template);
            // FileLeafRef can be grouped in a generic list, but not in a document library.
            Assert.Equal(groupable, ViewHelper.IsFieldGroupable(list.Fields.GetFieldByInternalName("FileLeafRef"), AllItems(list)));
        }

        [Theory]
        [InlineData("HTML", true, true)]
        [InlineData("CALENDAR", true, false)]
        public void FieldsFilterableWithoutRecurrenceNeedARecurrenceView(string type, bool recurrence, bool filterable)
        {
            var list = NewList();
            var view = AllItems(list);
            view.Type = type;
            view.RecurrenceRowset = recurrence;
            Assert.Equal(filterable, ViewHelper.IsFieldFilterable(list.Fields.GetFieldByInternalName("Due"), view));
        }

        [Theory]
        [InlineData(SPListTemplateType.TasksWithTimelineAndHierarchy, "HTML", true)]
        [InlineData(SPListTemplateType.TasksWithTimelineAndHierarchy, "GANTT", true)]
        [InlineData(SPListTemplateType.TasksWithTimelineAndHierarchy, "CALENDAR", false)]
        [InlineData(SPListTemplateType.Tasks, "HTML", false)]
        public void TimelineNeedsATimelineTaskListAndAListOrGanttView(SPListTemplateType template, string type, bool supported)
        {
            var list = NewList(template);
            var view = AllItems(list);
            view.Type = type;
            Assert.Equal(supported, ViewHelper.DoesViewSupportTimeline(list, view));
        }

        [Fact]
        public void ViewColumnsInfoSplitsShownAvailableAndAllFields()
        {
            var list = NewList();
            var view = AllItems(list);
            view.ProjectedFields = "<Field Name=\"CustomerCity\" Type=\"Lookup\" List=\"Customer\" ShowField=\"City\" />";
            view.ViewFields.Add("CustomerCity");

            var info = new ViewColumnsInfo(view);
            // Fields already selected come in view order, and the projected CustomerCity is
            // included.
            Assert.Equal(new[] { "Title", "Status", "CustomerCity" }, info.AlreadySelectedFields.Select(ViewHelper.GetInternalName));
            // All fields are sorted by internal name, with the hidden, Attachments and Internal
            // fields left out.
            Assert.Equal(new[] { "Body", "ContentType", "Customer", "CustomerCity", "Due", "Edit", "FileLeafRef", "Status", "Title" }, info.AllFields.Select(ViewHelper.GetInternalName));
            // Available fields are all fields less the selected ones. CustomerCity is still left
            // out although it is projected.
            Assert.Equal(new[] { "Body", "ContentType", "Customer", "Due", "Edit", "FileLeafRef" }, info.AvailableFields.Select(ViewHelper.GetInternalName));
        }

        [Theory]
        [InlineData("CALENDAR", false)]
        [InlineData("HTML", true)]
        public void ViewColumnsInfoIsEmptyForCalendarAndThreadedViews(string type, bool threaded)
        {
            var view = AllItems(NewList());
            view.Type = type;
            // A calendar view that is not threaded and an HTML view that is threaded both give
            // three empty lists.
            view.Threaded = threaded;
            var info = new ViewColumnsInfo(view);
            Assert.Empty(info.AlreadySelectedFields);
            Assert.Empty(info.AllFields);
            Assert.Empty(info.AvailableFields);
        }
    }
}
