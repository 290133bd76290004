using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FenraTix.SP2013.Lists.CAML;
using Xunit;

namespace FenraTix.Tests
{
    public class CamlWriterTests
    {
        /// <summary>
        /// Every CAML comparison operator appears here once, and each And and Or holds exactly two
        /// parts. That is the nested form the writer renders, so this text survives a parse and
        /// render unchanged.
        /// </summary>
        const string Where =
            "<Where><And>" +
              "<Or>" +
                "<Or><Eq><FieldRef Name='Title' /><Value Type='Text'>Old</Value></Eq>" +
                    "<Neq><FieldRef Name='Status' /><Value Type='Choice'>Open</Value></Neq></Or>" +
                "<And><Gt><FieldRef Name='Amount' /><Value Type='Number'>10</Value></Gt>" +
                    "<Lt><FieldRef Name='Modified' /><Value Type='DateTime'><Now /></Value></Lt></And>" +
              "</Or>" +
              "<And>" +
                "<Or>" +
                  "<And><Geq><FieldRef Name='Created' /><Value Type='DateTime'><Today OffsetDays='-30' /></Value></Geq>" +
                      "<Leq><FieldRef Name='Expires' /><Value Type='DateTime'><Today /></Value></Leq></And>" +
                  "<And><Contains><FieldRef Name='Body' /><Value Type='Note'>draft</Value></Contains>" +
                      "<BeginsWith><FieldRef Name='FileLeafRef' /><Value Type='Text'>tmp</Value></BeginsWith></And>" +
                "</Or>" +
                "<And>" +
                  "<Or><IsNull><FieldRef Name='Approver' /></IsNull><IsNotNull><FieldRef Name='Category' /></IsNotNull></Or>" +
                  "<And>" +
                    "<Or><In><FieldRef Name='Author' LookupId='TRUE' /><Values><Value Type='Integer'><UserID /></Value><Value Type='Integer'>7</Value></Values></In>" +
                        "<Includes><FieldRef Name='Tags' /><Value Type='Lookup'>Archive</Value></Includes></Or>" +
                    "<And><Membership Type='CurrentUserGroups'><FieldRef Name='AssignedTo' /></Membership>" +
                        "<DateRangesOverlap><FieldRef Name='EventDate' /><FieldRef Name='EndDate' /><FieldRef Name='RecurrenceID' /><Value Type='DateTime'><Month /></Value></DateRangesOverlap></And>" +
                  "</And>" +
                "</And>" +
              "</And>" +
            "</And></Where>";
        /// <summary>
        /// Modified sorts descending. Title has no Ascending attribute and is read as ascending.
        /// </summary>
        const string OrderBy = "<OrderBy><FieldRef Name='Modified' Ascending='FALSE' /><FieldRef Name='Title' /></OrderBy>";
        const string GroupBy = "<GroupBy><FieldRef Name='Category' /></GroupBy>";

        /// <summary>XML with attributes sorted and no formatting, so equivalent CAML compares equal.</summary>
        static string Norm(string caml)
        {
            // The wrapper element lets Where, OrderBy and GroupBy parse as one document. The
            // default load options also drop whitespace between elements.
            XElement root = XElement.Parse("<r>" + caml + "</r>");
            // Attribute order carries no meaning in XML, so sorting by name makes Name/Type and
            // Type/Name compare equal. ToList collects the sorted attributes before the element's
            // own are replaced.
            foreach (XElement e in root.DescendantsAndSelf())
                e.ReplaceAttributes(e.Attributes().OrderBy(a => a.Name.LocalName).ToList());
            return root.ToString(SaveOptions.DisableFormatting);
        }

        [Fact]
        public void ViewQueryParsesReportsAndRendersWithoutItsOrderBy()
        {
            CAMLWriter cw = CAMLWriter.Parse(Where + OrderBy + GroupBy);

            // Fields are listed in document order, including all three FieldRefs of
            // DateRangesOverlap. Modified, Title and Category appear once although OrderBy or
            // GroupBy name them again.
            Assert.Equal(new[] { "Title", "Status", "Amount", "Modified", "Created", "Expires", "Body", "FileLeafRef", "Approver", "Category",
                "Author", "Tags", "AssignedTo", "EventDate", "EndDate", "RecurrenceID" }, cw.FieldsInQuery);
            // The bool is the Ascending flag, so the FieldRef without an Ascending attribute gives
            // true.
            Assert.Equal(new[] { new KeyValuePair<string, bool>("Modified", false), new KeyValuePair<string, bool>("Title", true) }, cw.OrderByFields);
            // With false, the result is not wrapped in a Query element.
            Assert.Equal(Norm(Where + OrderBy + GroupBy), Norm(cw.ToCAMLQuery(false)));

            // OrderByFields is the list the writer renders from. Once it is empty, no OrderBy
            // element is written at all.
            cw.OrderByFields.Clear();
            Assert.Equal(Norm(Where + GroupBy), Norm(cw.ToCAMLQuery(false)));
        }

        [Fact]
        public void BuiltQueryRendersAsItsParse()
        {
            // && and || on query parts build And and Or nodes, two at a time. The parentheses must
            // mirror Where's nesting exactly, or the two trees differ.
            CAMLWriter built = new CAMLWriter().Where(q =>
                ((q.Field("Title").Equal().Value(FieldTypeValue.Text, "Old") || q.Field("Status").NotEqual().Value(FieldTypeValue.Choice, "Open"))
                    || (q.Field("Amount").GreaterThan().Value(FieldTypeValue.Number, "10") && q.Field("Modified").LessThan().Value(SpecialDateValue.Now, 0)))
                && (((q.Field("Created").GreaterThanOrEqualTo().Value(SpecialDateValue.Today, -30) && q.Field("Expires").LessThanOrEqualTo().Value(SpecialDateValue.Today, 0))
                        || (q.Field("Body").Contains().Value(FieldTypeValue.Note, "draft") && q.Field("FileLeafRef").BeginsWith().Value(FieldTypeValue.Text, "tmp")))
                    && ((q.Field("Approver").IsNull() || q.Field("Category").IsNotNull())
                        && ((q.Field("Author", true).In().Values(FieldTypeValue.Integer, new object[] { new ValueComponentUserID(new QueryComponent(), null), "7" })
                                || q.Field("Tags").Includes().Value(FieldTypeValue.Lookup, "Archive"))
                            && (q.Field("AssignedTo").Membership(MembershipScope.CurrentUserGroups)
                                && q.Fields("EventDate", "EndDate", "RecurrenceID").DateRangesOverlap().Value(SpecialDateValue.Month, 0))))));
            // The entries go in the same order as in OrderBy; true means ascending.
            built.OrderByFields.Add(new KeyValuePair<string, bool>("Modified", false));
            built.OrderByFields.Add(new KeyValuePair<string, bool>("Title", true));
            built.GroupBy("Category");

            // Raw strings are compared without Norm, so building and parsing must also agree on
            // attribute order and formatting.
            Assert.Equal(CAMLWriter.Parse(Where + OrderBy + GroupBy).ToCAMLQuery(true), built.ToCAMLQuery(true));
        }

        [Theory]
        // The Query element is optional, and ToCAMLQuery(true) puts it back.
        [InlineData("<Query><Where><Eq><FieldRef Name='Title' /><Value Type='Text'>A</Value></Eq></Where></Query>", true, null)]
        // LookupId is kept; UserID as a single value.
        [InlineData("<Where><Eq><FieldRef Name='Author' LookupId='TRUE' /><Value Type='Integer'><UserID /></Value></Eq></Where>", false, null)]
        // In with plain values and special dates; Today's offset is kept in a list too, an Offset is written as OffsetDays, and a date as ISO 8601.
        [InlineData("<Where><In><FieldRef Name='Due' /><Values><Value Type='DateTime'><Now /></Value><Value Type='DateTime'><Today Offset='2' /></Value><Value Type='DateTime'>2020-01-01</Value></Values></In></Where>", false,
            "<Where><In><FieldRef Name='Due' /><Values><Value Type='DateTime'><Now /></Value><Value Type='DateTime'><Today OffsetDays='2' /></Value><Value Type='DateTime'>2020-01-01T00:00:00Z</Value></Values></In></Where>")]
        // Dates keep their IncludeTimeValue, single and in a list; a number that reads like a date stays a number.
        [InlineData("<Where><And><Leq><FieldRef Name='Due' /><Value Type='DateTime' IncludeTimeValue='TRUE'>2026-05-31T12:30:00Z</Value></Leq><And>" +
            "<In><FieldRef Name='Start' /><Values><Value Type='DateTime' IncludeTimeValue='TRUE'>2020-01-01T08:00:00Z</Value><Value Type='DateTime' IncludeTimeValue='TRUE'>2020-01-02T08:00:00Z</Value></Values></In>" +
            "<Eq><FieldRef Name='Ratio' /><Value Type='Number'>1.5</Value></Eq></And></And></Where>", false, null)]
        // Today's offset as SharePoint 2013 stores it.
        [InlineData("<Where><Lt><FieldRef Name='Spent' /><Value Type='DateTime'><Today OffsetDays='-30' /></Value></Lt></Where>", false, null)]
        // Values are written back as escaped XML text, single and in a list.
        [InlineData("<Where><And><Eq><FieldRef Name='Dept' /><Value Type='Text'>R&amp;D</Value></Eq><In><FieldRef Name='Dept' /><Values><Value Type='Text'>A&amp;B</Value><Value Type='Text'>&lt;none&gt;</Value></Values></In></And></Where>", false, null)]
        // And / Or of more than two parts nest two at a time.
        [InlineData("<Where><Or><IsNull><FieldRef Name='A' /></IsNull><IsNull><FieldRef Name='B' /></IsNull><IsNull><FieldRef Name='C' /></IsNull></Or></Where>", false,
            "<Where><Or><Or><IsNull><FieldRef Name='A' /></IsNull><IsNull><FieldRef Name='B' /></IsNull></Or><IsNull><FieldRef Name='C' /></IsNull></Or></Where>")]
        // OrderBy's Override and UseIndexForOrderBy; an explicit ascending sort is the default one.
        [InlineData("<OrderBy Override='TRUE' UseIndexForOrderBy='TRUE'><FieldRef Name='ID' Ascending='TRUE' /></OrderBy>", false,
            "<OrderBy Override='TRUE' UseIndexForOrderBy='TRUE'><FieldRef Name='ID' /></OrderBy>")]
        // A query with no Where, and a GroupBy of two fields.
        [InlineData("<GroupBy><FieldRef Name='A' /><FieldRef Name='B' /></GroupBy>", false, null)]
        public void ParsedQueryRendersEquivalentCaml(string caml, bool wrap, string expected)
        {
            // wrap=true asks for the Query element around the result.
            string rendered = CAMLWriter.Parse(caml).ToCAMLQuery(wrap);

            // A null expected means the input must come back as it was given.
            Assert.Equal(Norm(expected ?? caml), Norm(rendered));
        }

        [Theory]
        [InlineData("CurrentUserGroups")]
        [InlineData("SPGroup")]
        [InlineData("SPWeb.AllUsers")]
        [InlineData("SPWeb.Groups")]
        [InlineData("SPWeb.Users")]
        public void MembershipScopeRoundTrips(string scope)
        {
            // Each Type string must be written back exactly as it was read.
            string caml = "<Where><Membership Type='" + scope + "'><FieldRef Name='AssignedTo' /></Membership></Where>";

            Assert.Equal(Norm(caml), Norm(CAMLWriter.Parse(caml).ToCAMLQuery(false)));
        }

        [Theory]
        [InlineData("<Eq><Value Type='Text'>A</Value></Eq>", "FieldRef element must exist")]
        [InlineData("<In><Values><Value Type='Text'>A</Value></Values></In>", "FieldRef element must exist")]
        [InlineData("<DateRangesOverlap><Value Type='DateTime'><Now /></Value></DateRangesOverlap>", "FieldRef element must exist")]
        [InlineData("<Membership><FieldRef Name='AssignedTo' /></Membership>", "Membership Type is required")]
        [InlineData("<Membership Type='Everyone'><FieldRef Name='AssignedTo' /></Membership>", "Memership scope is invalid")]
        public void MalformedQueryThrowsTheOperatorsException(string predicate, string message)
        {
            // The bad predicate is the second part of an And, so the error has to come from a
            // nested operator. Assert.Throws<Exception> matches only that exact type, not a
            // subclass.
            Exception e = Assert.Throws<Exception>(() => CAMLWriter.Parse("<Where><And><IsNull><FieldRef Name='X' /></IsNull>" + predicate + "</And></Where>"));

            // Messages are compared character for character.
            Assert.Equal(message, e.Message);
        }

        [Fact]
        public void BuiltListWithASpecialDateRendersTheSameEachTime()
        {
            // The list mixes a SpecialDateValue with a plain string.
            CAMLWriter cw = new CAMLWriter().Where(q => q.Field("Due").In().Values(FieldTypeValue.DateTime, new object[] { SpecialDateValue.Today, "2020-01-01T00:00:00Z" }));
            string first = cw.ToCAMLQuery(false);

            Assert.Equal(Norm("<Where><In><FieldRef Name='Due' /><Values><Value Type='DateTime'><Today /></Value><Value Type='DateTime'>2020-01-01T00:00:00Z</Value></Values></In></Where>"), Norm(first));
            // Rendering a second time must give identical text, so rendering must leave the built
            // values as they were.
            Assert.Equal(first, cw.ToCAMLQuery(false));
        }

        [Fact]
        public void BuiltDatesAreWrittenAsIso8601()
        {
            // The Kind is Unspecified. The expected text shows 03:04:05 written as 03:04:05Z, with
            // no time zone shift.
            DateTime day = new DateTime(2020, 1, 2, 3, 4, 5);
            // The trailing bool becomes IncludeTimeValue, TRUE or FALSE, on every value of the
            // list. day.AddDays(1) renders as 2020-01-03T03:04:05Z.
            CAMLWriter cw = new CAMLWriter().Where(q => q.Field("Start").Equal().Value(FieldTypeValue.DateTime, day, true)
                && q.Field("End").In().Values(FieldTypeValue.DateTime, new[] { day, day.AddDays(1) }, false));

            Assert.Equal(Norm("<Where><And><Eq><FieldRef Name='Start' /><Value Type='DateTime' IncludeTimeValue='TRUE'>2020-01-02T03:04:05Z</Value></Eq>" +
                "<In><FieldRef Name='End' /><Values><Value Type='DateTime' IncludeTimeValue='FALSE'>2020-01-02T03:04:05Z</Value>" +
                "<Value Type='DateTime' IncludeTimeValue='FALSE'>2020-01-03T03:04:05Z</Value></Values></In></And></Where>"), Norm(cw.ToCAMLQuery(false)));
        }
    }
}
