using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace FenraTix.Tests
{
    /// <summary>The three application pages, driven over HTTP through the host example on the sample farm.</summary>
    public class PagesTests : IClassFixture<PageHost>
    {
        const string Invalid = "The licence key is not valid.";
        readonly PageHost host;

        public PagesTests(PageHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// WebForms prefixes control names with their containers' ids, so the button is found by a
        /// name ending in id. This gives "" when there is no match.
        /// </summary>
        static string Button(string form, string id)
        {
            return Regex.Match(form, "name=\"([^\"]*" + id + ")\"").Groups[1].Value;
        }

        [Fact]
        public void DeleteByViewDeletesTheItemsItsViewSelectsAndLeavesTheRest()
        {
            // Opening the view's page runs the delete. All tests in this class share one host, so
            // the three deleted items stay gone for the rest of the class.
            string page = host.Get("Delete By View: Tasks / Completed");
            Assert.Contains("updateDeletedItems(3);updatePreparedItems(3);", page);
            Assert.Contains("alert('Items deleted.'); window.location = '/Lists/Tasks/Completed.aspx';", page);

            // The five items the view did not select are still there.
            Assert.Contains("updateDeletedItems(5);updatePreparedItems(5);", host.Get("Delete By View: Tasks / All Tasks"));

            // A pass that deletes nothing more ends the re-runs.
            Assert.Contains("Ran delete 1 times.", host.Output);
            Assert.DoesNotContain("Ran delete 2 times.", host.Output);
        }

        [Fact]
        public void DeleteByViewRefusesAViewIdThatIsNotAGuid()
        {
            // Only the viewid value is replaced. The page's other parameters stay as the host
            // printed them.
            string page = host.Get(Regex.Replace(host.Pages["Delete By View: Tasks / Completed"], "viewid=[^&]*", "viewid=notaguid"));
            Assert.Contains("Invalid parameters.", page);
            Assert.DoesNotContain("Items deleted.", page);
        }

        [Fact]
        public void TheLicensingPageListsTheProductInItsTrial()
        {
            string row = Regex.Match(host.Get("Licensing"), "<tr class=\"product\">.*?</tr>", RegexOptions.Singleline).Value;
            Assert.Contains("<td class=\"name\">Delete By View</td>", row);
            Assert.Contains("<td class=\"solution\">fenratix.sharepoint2013.deletebyview.wsp</td>", row);
            Assert.Contains("<td class=\"trial\">True</td>", row);
            // A fresh state file starts the full trial of 15 days.
            Assert.Contains("<td class=\"daysleft\">15</td>", row);
            Assert.Contains("<td class=\"expired\">False</td>", row);
        }

        [Theory]
        [InlineData("")]
        [InlineData("ABCDE-FGHIJ-KLMNO-PQRST")]
        public void TheLicensingPageRefusesAnEmptyOrWrongKey(string key)
        {
            string form = host.Get("Licensing");
            string button = Button(form, "btnEnterKey");
            // The key box's name carries a numeric suffix, so it is read from the form. An image
            // button posts a click as name.x and name.y coordinates, not as a name=value pair, so
            // both are sent.
            string page = host.Post("Licensing", form, Regex.Match(form, "name=\"(txtlicensekey\\d+)\"").Groups[1].Value, key, button + ".x", "1", button + ".y", "1");
            Assert.Contains(Invalid, page);
            Assert.Contains("<td class=\"registered\">False</td>", page);
        }

        // Clearing takes the product back to no key and no licensed servers.
        [Fact]
        public void TheLicensingPageClearsAKey()
        {
            string servers = host.Get("Licensed servers");
            // One server is licensed first, so clearing the key has a selection to undo.
            string id = Regex.Match(servers, "name=\"chkserver([^\"]+)\"").Groups[1].Value;
            host.Post("Licensed servers", servers, "chkserver" + id, id, "Button1", "Save");
            Assert.Contains("checked=\"checked\"", host.Get("Licensed servers"));

            string form = host.Get("Licensing");
            string button = Button(form, "btnClearKey");
            string page = host.Post("Licensing", form, button + ".x", "1", button + ".y", "1");
            Assert.DoesNotContain(Invalid, page);
            // The product is back in its trial with 15 days, and no server stays checked.
            Assert.Contains("<td class=\"daysleft\">15</td>", page);
            Assert.DoesNotContain("checked=\"checked\"", host.Get("Licensed servers"));
        }

        [Fact]
        public void TheLicensedServersPageSavesASelectionCutToTheAllowance()
        {
            string form = host.Get("Licensed servers");
            var servers = Regex.Matches(form, "name=\"chkserver([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // This machine, APP01 and WFE01; not SQL01, whose role the product may not use.
            Assert.Equal(3, servers.Count);
            // A single-server licence allows one server, and none is in use yet.
            Assert.Contains("(SingleServer)", form);
            Assert.DoesNotContain("SQL01", form);
            Assert.Contains("<span id=\"allowed\">1</span>", form);
            Assert.Contains("<span id=\"remaining\">1</span>", form);

            // Two servers are posted against an allowance of one. The check below shows only the
            // first one posted is kept, leaving 0 remaining.
            host.Post("Licensed servers", form, "chkserver" + servers[1], servers[1], "chkserver" + servers[2], servers[2], "Button1", "Save");
            string page = host.Get("Licensed servers");
            Assert.Single(Regex.Matches(page, "checked=\"checked\"").Cast<Match>());
            Assert.Contains("value=\"" + servers[1] + "\" checked=\"checked\"", page);
            Assert.Contains("<span id=\"remaining\">0</span>", page);
        }

        [Fact]
        public void TheLicensedServersPageShowsItsErrorPanelForARefusedKey()
        {
            string form = host.Get("Licensed servers");
            Assert.DoesNotContain("additional server licence key is not valid", form);
            string page = host.Post("Licensed servers", form, "txtServerKey", "ABCDE-FGHIJ", "ImageButton1.x", "1", "ImageButton1.y", "1");
            Assert.Contains("additional server licence key is not valid", page);
        }

        [Fact]
        public void ARestartKeepsTheInstallDateAndAnExpiredProductDeletesNothing()
        {
            // A host of its own, so editing its state file and restarting it leave the shared
            // fixture untouched.
            using (var own = new PageHost())
            {
                string installed = InstallDate(own).Value;
                own.Restart();
                // The install date is kept in the state file, so a restart must not set it again.
                Assert.Equal(installed, InstallDate(own).Value);
                Assert.Contains("<td class=\"daysleft\">15</td>", own.Get("Licensing"));

                // The install date set back past the 15 trial days.
                XElement date = InstallDate(own);
                // Sixteen days back is one day past the 15-day trial.
                date.Value = XmlDate(DateTime.Now.AddDays(-16));
                // Saved while the host runs. The restart makes the host read the changed date.
                date.Document.Save(own.StateFile);
                own.Restart();
                string page = own.Get("Delete By View: Tasks / Completed");
                Assert.Contains("alert('This product has expired.')", page);
                Assert.DoesNotContain("updateDeletedItems", page);
                Assert.DoesNotContain("Items deleted.", page);
                Assert.Contains("<td class=\"expired\">True</td>", own.Get("Licensing"));
            }
        }

        static XElement InstallDate(PageHost host)
        {
            // The install date is the property whose key ends in "-i". Single throws if there is
            // none or more than one.
            return XDocument.Load(host.StateFile).Root.Elements("property").Single(p => ((string)p.Attribute("key")).EndsWith("-i"));
        }

        static string XmlDate(DateTime date)
        {
            // An XElement renders a DateTime in the XML date form, the same form LINQ to XML uses
            // when it writes the state file.
            return new XElement("d", date).Value;
        }
    }
}
