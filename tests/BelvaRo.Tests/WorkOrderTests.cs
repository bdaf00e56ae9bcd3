/*
 * Tests area 7 through the app's rendered screen text. Taps, typed text and answers go through
 * AppUnderTest, and the sent requests are read back through Requests. EditData changes the canned
 * server answers for the rest of a test, and ResetData restores them. Dispose restores them after
 * each test. Tabs pulls the home tab names out of a screen so that the expected tab sets can be
 * compared in order.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Area 7: the work order search, list, home tabs, info, update, price revision and site info,
    /// as a signed-in user reaches them from the search page.
    /// </summary>
    public class WorkOrderTests : IDisposable
    {
        /// <summary>
        /// This is the full home tab set in display order. Tabs results are compared against it or
        /// against subsets of it, so the order is checked as well as the membership.
        /// </summary>
        static readonly string[] AllTabs = { "Open project site", "Work order info", "Site info", "Task services", "Additional items", "Milestones", "SRM", "Contingencies", "IFB", "Document" };

        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every EditData
        /// change is undone before the next test runs.
        /// </summary>
        public void Dispose()
        {
            ResetData();
        }

        /// <summary>
        /// Returns the live node stored under the request key in the test data's "answers" object,
        /// so that assigning to it inside EditData changes what that request answers. A missing key
        /// yields null.
        /// </summary>
        static JsonNode Answer(JsonObject data, string key)
        {
            return data["answers"][key];
        }

        static string[] Tabs(string screen)
        {
            // Keeps only trimmed lines containing ". Row: " and returns the text after "Row: ".
            // For example, "  3. Row: Site info" becomes "Site info".
            var rows = screen.Split('\n').Select(line => line.Trim()).Where(line => line.Contains(". Row: ")).Select(line => line.Substring(line.IndexOf("Row: ") + 5));
            // Drops every row that is not a known tab, such as list rows. The remaining names keep
            // their on-screen order.
            return rows.Where(AllTabs.Contains).ToArray();
        }

        [Fact]
        public void TheSearchFillsItsPickersAndOpensTheListThenTheHomeWhoseTabsOpenTheirPages()
        {
            string screen = SignIn();
            // Both pickers start unselected ([]) and list their options by index.
            Assert.Contains("Picker (Status): []  0=In Progress  1=Assigned  2=Completed", screen);
            Assert.Contains("Picker (Category): []  0=Normal  1=Child  2=Parent", screen);
            // The three Select taps below choose a supplier, a customer and a project, in that
            // order, and each one answers a picker prompt.
            Assert.Contains("Button: Select ... (disabled)", screen);

            Tap("Button: Select ...");
            Run("answer Subco Alpha Installations");
            Tap("Button: Select ...");
            Run("answer Customer One Mobile");
            Tap("Button: Select ...");
            screen = Run("answer Fibre backbone east");
            Assert.Contains("Button: Fibre backbone east", screen);
            // Choosing the customer triggers exactly one project search, carrying CustomerID 201.
            Assert.Contains("params=CustomerID=201&LoginId=101&CountryID=1", Assert.Single(Requests("SearchWOProject")));
            Tap("Button: Customer One Mobile");
            // Switching to another customer clears the chosen project. The project is picked again
            // below, after the first customer is restored.
            Assert.DoesNotContain("Fibre backbone east", Run("answer Customer Two Fibre"));
            Tap("Button: Customer Two Fibre");
            Run("answer Customer One Mobile");
            Tap("Button: Select ...");
            Run("answer Fibre backbone east");
            // Index 1 is Child. Status stays unpicked, so the count request below sends
            // PWO_Status_ID 0.
            Pick("Picker (Category)", 1);
            Type("Entry (WO ref)", "WO-50");

            screen = Tap("Button: Search");
            Assert.Contains("Row: WO-5001 | In Progress | Normal | SRM", screen);
            Assert.Contains("Row: WO-5003", screen);
            string count = Assert.Single(Requests("CountGetAllWorkOrders"));
            Assert.Contains("\"WO_Ref\":\"WO-50\",\"Category\":\"Child\",\"PWO_Status_ID\":0,\"Supplier_ID\":301,\"Customer_ID\":201,\"Project_ID\":402", count);
            // The first page asks for rows 1 to 10.
            Assert.Contains("\"start\":1,\"end\":10", Assert.Single(Requests("/GetAllWorkOrders")));
            // Tapping Search again with filters set opens an action sheet that lists the active
            // filters. Answering Cancel closes it without a new search.
            Assert.Contains("Actions: Search: 1=WO ref: WO-50  2=Category: Child  3=Supplier: Subco Alpha Installations", Tap("Button: Search"));
            Run("answer Cancel");

            screen = Tap("Row: WO-5001");
            Assert.Equal(AllTabs, Tabs(screen));
            // Opening the home reads the country roles for the row's supplier, 301.
            Assert.Contains("supplierId=301", Assert.Single(Requests("ReadCountryRoles")));
            // Each tab must lead away from the list, and back must return to the home.
            foreach (string tab in AllTabs)
            {
                Assert.DoesNotContain("Title: Work orders", Tap("Row: " + tab));
                Assert.Contains("Row: Open project site", Run("back"));
            }
        }

        [Fact]
        public void TheHomeTabsFollowTheCategoryTheSrmFlagAndTheCountryRoles()
        {
            // WO-5002 is a Child without SRM; WO-5003 a Parent with SRM whose supplier's country
            // roles leave out SRM and IFB.
            Assert.Equal(new[] { "Open project site", "Work order info", "Site info", "Task services", "Additional items", "Milestones", "Document" }, Tabs(OpenWorkOrder("WO-5002")));
            Run("back");
            // WO-5003 has no "Open project site" tab. It shows Contingencies, but SRM and IFB are
            // missing.
            Assert.Equal(new[] { "Work order info", "Site info", "Task services", "Additional items", "Milestones", "Contingencies", "Document" }, Tabs(Tap("Row: WO-5003")));
            Run("back");

            EditData(d =>
            {
                Answer(d, "GARRALIACountry/ReadCountryRoles")["SRM_Enabled"] = false;
                Answer(d, "GARRALIACountry/ReadCountryRoles")["IFB_Enabled"] = false;
            });
            // The changed roles take effect the next time the home opens. WO-5001 then loses only
            // SRM and IFB.
            Assert.Equal(new[] { "Open project site", "Work order info", "Site info", "Task services", "Additional items", "Milestones", "Contingencies", "Document" }, Tabs(Tap("Row: WO-5001")));
        }

        [Fact]
        public void TheInfoShowsReadWOInfoAndTheUpdateSendsWhatWasTypedWhileCancelKeepsIt()
        {
            OpenWorkOrder("WO-5001");
            string screen = Tap("Row: Work order info");
            Assert.Contains("Label: Install two antenna sectors", screen);
            Assert.Contains("Label: 3 sectors, 2x2 MIMO", screen);
            Assert.Contains("Label: Maria Keller", screen);
            Assert.Contains("id=5001&CultureName=", Assert.Single(Requests("ReadWOInfo")));

            // The first Update tap makes the fields editable. A second tap with nothing changed
            // only alerts and sends no request.
            Tap("Button: Update");
            Assert.Contains("Alert: ATLAS: Nothing was changed.", Tap("Button: Update"));
            Run("answer OK");
            Type("Editor (Description)", "Roof & mast layout agreed");
            Assert.Contains("Alert: ATLAS: The work order info was updated.", Tap("Button: Update"));
            screen = Run("answer OK");
            Assert.Contains("Title: Work order info", screen);
            Assert.Contains("Label: Roof & mast layout agreed", screen);
            // The form is URL-encoded: "&" becomes %26, "," becomes %2C and spaces become "+". The
            // unchanged configuration is sent along with the new description.
            Assert.Contains("params=pwoId=5001&isInstallation=true&serviceDescription=Roof+%26+mast+layout+agreed&configuration=3+sectors%2C+2x2+MIMO", Assert.Single(Requests("UpdateWOInfo")));

            Tap("Button: Update");
            Type("Editor (Configuration)", "4 sectors");
            // Cancel drops the typed configuration, and the single UpdateWOInfo request shows that
            // nothing further was sent.
            screen = Tap("Button: Cancel");
            Assert.Contains("Label: 3 sectors, 2x2 MIMO", screen);
            Assert.DoesNotContain("4 sectors", screen);
            Assert.Single(Requests("UpdateWOInfo"));
        }

        [Fact]
        public void PriceRevisionIsOfferedByTheAmountRoleTheStatusAndPartialDCs()
        {
            OpenWorkOrder("WO-5001");
            Assert.Contains("Button: Price revision", Tap("Row: Work order info"));
            Run("back");

            // Status 23 hides the price revision button.
            EditData(d => Answer(d, "GARRALIAWorkorders/ReadWOInfo")["PWO_Status_ID"] = 23);
            Assert.DoesNotContain("Button: Price revision", Tap("Row: Work order info"));
            Run("back");

            // With Partial_DC_Count set to 2, the button is offered again.
            EditData(d => Answer(d, "GARRALIAWorkorders/ReadWOInfo")["Partial_DC_Count"] = 2);
            Assert.Contains("Button: Price revision", Tap("Row: Work order info"));
            Run("back");

            // The roles are read when the home opens, so the test goes back to the list and
            // reopens WO-5001 before checking.
            EditData(d => Answer(d, "GARRALIACountry/ReadCountryRoles")["View_WorkOrder_Amount"] = false);
            Run("back");
            Tap("Row: WO-5001");
            Assert.DoesNotContain("Button: Price revision", Tap("Row: Work order info"));
        }

        [Fact]
        public void PriceRevisionListsTheLinesAndAligningSendsAndShowsTheAlignedPrices()
        {
            OpenWorkOrder("WO-5001");
            Tap("Row: Work order info");
            string screen = Tap("Button: Price revision");
            Assert.Contains("Label: 1250.00 EUR", screen);
            // The quantity of 2 fits the totals: 2 × 250.00 = 500.00 at the work order price, and
            // 2 × 240.00 = 480.00 at the catalogue price. The last column starts at 0.
            Assert.Contains("Row: ANT-65-18 | Sector antenna installation | Installation | 2 | 250.00 | 500.00 | 240.00 | 480.00 | 0", screen);
            Assert.Contains("Row: PWR-CAB-48", screen);
            Assert.Contains("PWOId=5001&Country_Id=1&Currency_Value=EUR", Assert.Single(Requests("ReadWorkOrderPriceRevision")));

            // The alert shows the two totals that the align answer returns.
            Assert.Contains("Alert: ATLAS: Work order total prices 1180.00 EUR , Catalogue total prices 1180.00 EUR", Tap("Button: Align prices"));
            screen = Run("answer OK");
            // After aligning, the work order prices equal the catalogue prices and the last column
            // reads 1.
            Assert.Contains("Row: ANT-65-18 | Sector antenna installation | Installation | 2 | 240.00 | 480.00 | 240.00 | 480.00 | 1", screen);
            Assert.DoesNotContain("1250.00", screen);
            Assert.Contains("PWOId=5001&Country_Id=1&Currency_Value=EUR", Assert.Single(Requests("AlignWOPricesWithCataloguePrices")));

            // Refresh reads the price revision again, which makes a second request.
            Tap("Refresh");
            Assert.Equal(2, Requests("ReadWorkOrderPriceRevision").Length);

            // An aligned list that comes back empty reports its own totals, and an info that
            // cannot be read leaves its buttons waiting for it.
            try
            {
                EditData(d =>
                {
                    var aligned = Answer(d, "GARRALIAWorkorders/AlignWOPricesWithCataloguePrices");
                    aligned["PriceRevisions"] = new JsonArray();
                    aligned["WorkOrderTotalPrices"] = "0.00 EUR";
                    aligned["CatalogTotalPrices"] = "0.00 EUR";
                    // Removing the ReadWOInfo answer makes the info read fail on the next visit.
                    d["answers"].AsObject().Remove("GARRALIAWorkorders/ReadWOInfo");
                });
                Assert.Contains("Work order total prices 0.00 EUR , Catalogue total prices 0.00 EUR", Tap("Button: Align prices"));

                Run("answer OK");
                Run("back");
                Run("back");
                Tap("Row: Work order info");
                // Without a readable info, both buttons leave the page where it is.
                Assert.Contains("Title: Work order info", Tap("Button: Price revision"));
                Assert.Contains("Title: Work order info", Tap("Button: Update"));
                // The failed read is reported once through AddMobileException.
                Assert.Single(Requests("AddMobileException"));
            }
            finally
            {
                // Restores the answers at the end of the block, even when an assertion above has
                // thrown.
                ResetData();
            }
        }

        [Fact]
        public void SiteInfoShowsTheSiteAndHandsItsCoordinatesToTheMapOnlyWhenItHasThem()
        {
            OpenWorkOrder("WO-5001");
            string screen = Tap("Row: Site info");
            Assert.Contains("Label: 12 Quay Street", screen);
            Assert.Contains("Label: Roof access through the building manager.", screen);
            Assert.Contains("id=7001", Assert.Single(Requests("Readsiteinfo")));
            // The map gets a geo URI built from the site's latitude and longitude.
            Assert.Contains("Opened: geo:53.5511,9.9937?q=53.5511,9.9937", Tap("Button: Show on map"));

            Run("back");
            Run("back");
            Tap("Row: WO-5002");
            screen = Tap("Row: Site info");
            Assert.Contains("Label: 3 Mill Lane", screen);
            Assert.Contains("Label: N/A", screen);
            // WO-5002's site has no coordinates, so no map button is offered.
            Assert.DoesNotContain("Show on map", screen);
        }

        [Fact]
        public void TheListPagesByTheCountRefreshesAndFiltersItsCachedRowsOffline()
        {
            // The count is 4 while the first page returns 3 rows, so "Load more" appears with "3
            // of 4".
            EditData(d => d["answers"]["GARRALIAWorkOrders/CountGetAllWorkOrders"] = 4);
            SignIn();
            string screen = Tap("Button: Search");
            Assert.Contains("Button: Load more work orders (3 of 4)", screen);
            // With no category picked, the count request sends an empty Category.
            Assert.Contains("\"Category\":\"\"", Assert.Single(Requests("CountGetAllWorkOrders")));

            // The next page is replaced by a single clone of the third row, renumbered to 5004.
            EditData(d =>
            {
                var rows = Answer(d, "GARRALIAWorkOrders/GetAllWorkOrders").AsArray();
                var next = rows[2].DeepClone();
                next["PWO_ID"] = "5004";
                next["WO_Ref"] = "WO-5004";
                rows.Clear();
                rows.Add(next);
            });
            screen = Tap("Button: Load more");
            Assert.Contains("Row: WO-5001", screen);
            Assert.Contains("Row: WO-5004", screen);
            // All 4 of 4 rows are loaded, so "Load more" is gone.
            Assert.DoesNotContain("Load more", screen);
            // The next page starts after the 3 loaded rows and keeps a window of 10: start 4, end
            // 4 + 9 = 13.
            Assert.Contains("\"start\":4,\"end\":13", Requests("/GetAllWorkOrders").Last());

            ResetData();
            screen = Tap("Refresh");
            // After the data is reset, Refresh starts again from row 1 and replaces the list, so
            // WO-5004 disappears.
            Assert.Contains("\"start\":1,\"end\":10", Requests("/GetAllWorkOrders").Last());
            Assert.Contains("Row: WO-5003", screen);
            Assert.DoesNotContain("WO-5004", screen);
            Assert.DoesNotContain("Load more", screen);

            Run("offline");
            screen = Type("Entry (Filter work orders)", "mill");
            Assert.Contains("Row: WO-5002", screen);
            Assert.DoesNotContain("WO-5001", screen);
            screen = Type("Entry (Filter work orders)", "");
            Assert.Contains("Row: WO-5001", screen);
            Assert.Contains("Row: WO-5003", screen);
            // Filtering works on the stored rows only, so the count of list requests stays at 3.
            Assert.Equal(3, Requests("/GetAllWorkOrders").Length);

            // Offline a refresh keeps the stored rows.
            Assert.Contains("No internet connection", Tap("Refresh"));
            Run("answer OK");
            // The lowercase "wo-" still matches "WO-5001" and "WO-5003", so the filter ignores
            // case.
            screen = Type("Entry (Filter work orders)", "wo-");
            Assert.Contains("Row: WO-5001", screen);
            Assert.Contains("Row: WO-5003", screen);
        }
    }
}
