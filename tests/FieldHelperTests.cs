using System;
using FenraTix.SP2013.Lists.Fields;
using Microsoft.SharePoint;
using Xunit;

namespace FenraTix.Tests
{
    public class FieldHelperTests
    {
        [Fact]
        public void NamesFieldsAndSplitsMultiValues()
        {
            var site = new SPSite(Guid.NewGuid(), "http://farm");
            var web = new SPWeb(site, Guid.NewGuid(), "http://farm");
            var fields = web.Lists[web.Lists.Add("Tasks", "", SPListTemplateType.GenericList)].Fields;

            // AuthoringInfo is appended after a space. Without it, the title stands alone.
            Assert.Equal("Status (task)", FieldHelper.GetFullFieldTitle(new SPField(fields, "Text", "Status") { AuthoringInfo = "(task)" }));
            Assert.Equal("Status", FieldHelper.GetFullFieldTitle(new SPField(fields, "Text", "Status")));
            Assert.Equal(new[] { "a", "b" }, FieldHelper.ParseMultiColumnValue(";#a;#b"));
        }

        [Fact]
        public void ANullFieldHasNoTitle()
        {
            // A null field throws ArgumentException rather than returning an empty title.
            Assert.Throws<ArgumentException>(() => FieldHelper.GetFullFieldTitle(null));
        }

        [Theory]
        [InlineData(";#a;#b", 0, false, new[] { "a", "b" })]
        [InlineData(";#a;#b", 0, true, new[] { "", "a", "b" })]
        [InlineData("a;;b", 0, false, new[] { "a;b" })]
        [InlineData("a;;b;#c", 0, false, new[] { "a;b", "c" })]
        [InlineData("a;#;#b", 0, false, new[] { "a", "", "b" })]
        [InlineData("a;#", 0, false, new[] { "a" })]
        [InlineData("a;#", 0, true, new[] { "a", "" })]
        [InlineData("a;", 0, false, new[] { "a;" })]
        [InlineData(",#a,#b;c", 1, false, new[] { "a", "b;c" })]
        [InlineData(null, 0, false, new string[0])]
        [InlineData("", 0, true, new[] { "" })]
        public void SplitsMultiValues(string value, int delimiterType, bool includeEmpty, string[] expected)
        {
            Assert.Equal(expected, FieldHelper.ParseMultiColumnValue(value, delimiterType, includeEmpty));
        }

        [Theory]
        [InlineData("a;b", 0)]
        [InlineData(";#a;b", 0)]
        [InlineData("a,b", 1)]
        public void RejectsALoneSeparator(string value, int delimiterType)
        {
            Assert.Throws<ArgumentException>(() => FieldHelper.ParseMultiColumnValue(value, delimiterType));
        }
    }
}
