using System.Text.Json.Nodes;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Area 8, from work order WO-5001's tabs: services, activities and items; additional items
    /// (list, delete, search, load more, the offline list, add).
    /// </summary>
    public class ServicesAndAdditionalItemsTests
    {
        const string Answers = "answers";
        const string Delete = "GARRALIAAdditionalItems/DeleteAdditionalItems";
        const string AddButton = "GARRALIAAdditionalItems/EnableVisibleAddAdditionalItems";

        static string OpenSearch()
        {
            OpenWorkOrderTab("Additional items");
            return Tap("Button: Add additional item");
        }

        static string OpenAddPage()
        {
            OpenSearch();
            return Tap("Row: 1 | CBL-010");
        }

        [Fact]
        public void ServicesLeadToActivitiesAndItemsAndEachListRefreshes()
        {
            Assert.Contains("Row: SRV-502 | Power connection", OpenWorkOrderTab("Task services"));
            Assert.Contains("Lay power cable", Tap("Row: SRV-502"));
            Assert.Contains("Power cable 16 mm2", Tap("Row: Lay power cable"));
            Tap("Refresh");
            Run("back");
            Tap("Refresh");
            Run("back");
            Tap("Refresh");

            // Each level was read twice, once when it opened and once on its refresh.
            Assert.Equal(2, Requests("GetServicesWorkOrder/ methodType=Get params=PWO_ID=5001 ").Length);
            Assert.Equal(2, Requests("params=Project_Services_ID=502 ").Length);
            Assert.Equal(2, Requests("params=Project_Services_Slips_ID=603 ").Length);
        }

        [Fact]
        public void AnAdditionalItemIsDeletedOnlyAfterConfirmationAndTheListReloads()
        {
            string screen = OpenWorkOrderTab("Additional items");
            Assert.Contains("Row: CBL-010 | Cable tray 100 mm", screen);
            Assert.Contains("Button: Add additional item", screen);
            // The add button starts out enabled.
            Assert.DoesNotContain("(disabled)", screen);

            Assert.Contains("Delete this additional item?", Tap("Button: Delete"));
            // Cancelling the confirmation sends no delete.
            Run("answer Cancel");
            Assert.Empty(Requests("DeleteAdditionalItems"));

            Tap("Button: Delete");
            // Confirming shows the success message, and its OK returns to the list.
            Assert.Contains("The additional item was deleted.", Run("answer OK"));
            Run("answer OK");
            Assert.Single(Requests("DeleteAdditionalItems/ methodType=POST params=Login_ID=101&PWOID=5001&PWO_AdditionalItems_ID=701 "));
            // Two reads: the list's first load and its reload after the delete.
            Assert.Equal(2, Requests("ReadAdditionalItems").Length);
        }

        [Fact]
        public void TheDeleteAnswersAndTheAddButtonFollowTheServer()
        {
            try
            {
                OpenWorkOrderTab("Additional items");
                EditData(d =>
                {
                    // The add button's answer makes it visible but disabled, which a refresh
                    // shows; the delete answer becomes Not deleted, which the app shows as its own
                    // message.
                    d[Answers][AddButton] = JsonNode.Parse("{\"Visible\":true,\"Enable\":false}");
                    d[Answers][Delete] = "Not deleted";
                });
                Assert.Contains("Button: Add additional item (disabled)", Tap("Refresh"));
                Tap("Button: Delete");
                Assert.Contains("It was not deleted.", Run("answer OK"));
                Run("answer OK");

                // An RFS answer is shown as the server's text in an alert.
                EditData(d => d[Answers][Delete] = "Work order RFS");
                Tap("Button: Delete");
                Assert.Contains("Alert: ATLAS: Work order RFS", Run("answer OK"));
                Run("answer OK");

                EditData(d =>
                {
                    // A Locked answer shows no alert, and the add button is gone after the reload.
                    d[Answers][AddButton] = JsonNode.Parse("{\"Visible\":false,\"Enable\":true}");
                    d[Answers][Delete] = "Locked";
                });
                Tap("Button: Delete");
                string screen = Run("answer OK");
                Assert.DoesNotContain("Alert:", screen);
                Assert.DoesNotContain("Add additional item", screen);
                // Five reads: the first load, the refresh, and one reload after each of the three
                // deletes, whatever the server answered.
                Assert.Equal(5, Requests("ReadAdditionalItems").Length);
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void AnItemChosenInTheSearchIsAddedWithItsQuantityAndTheListReloads()
        {
            string screen = OpenSearch();
            Assert.Contains("Items found", screen);
            // The search shows the total found, 12, and an empty item type picker.
            Assert.Contains("Label: 12", screen);
            Assert.Contains("Picker (Item type): []  0=Material  1=Free_Text", screen);

            screen = Tap("Row: 1 | CBL-010");
            Assert.Contains("Picker (Work folder): []  0=WF-North-01  1=WF-North-02", screen);
            // Quantity 3 and the second work folder are entered, and the request below carries
            // them.
            Type("Entry (Quantity)", "3");
            Pick("Picker (Work folder)", 1);
            Assert.Contains("Done successfully.", Tap("Button: Add additional item"));
            // After success, OK returns to the search page, and back returns to the reloaded list.
            Assert.Contains("Items found", Run("answer OK"));
            Assert.Contains("Button: Add additional item", Run("back"));

            // The insert carries the work order, the quantity and the chosen folder, with the
            // item's price and ids.
            Assert.Single(Requests("InsertQty_AdditionalItems/ methodType=POST params=pwoid=5001&Quantity=3&WBSESelected=32&DecimalPlaceRnd=2&Item_Price=12.50&ServiceLsyID=801&Service_LSY_Company_ID=901 "));
            Assert.Equal(2, Requests("ReadAdditionalItems").Length);
        }

        [Fact]
        public void AMissingQuantityOrWorkFolderOrAQuantityOfZeroSendsNothing()
        {
            OpenAddPage();
            // Each incomplete form gets the same message: nothing filled, a folder only, and a
            // quantity only (index -1 clears the folder).
            Assert.Contains("Fill in every contingency field.", Tap("Button: Add additional item"));
            Run("answer OK");

            Pick("Picker (Work folder)", 0);
            Assert.Contains("Fill in every contingency field.", Tap("Button: Add additional item"));
            Run("answer OK");

            Pick("Picker (Work folder)", -1);
            Type("Entry (Quantity)", "3");
            Assert.Contains("Fill in every contingency field.", Tap("Button: Add additional item"));
            Run("answer OK");

            Pick("Picker (Work folder)", 0);
            Type("Entry (Quantity)", "0");
            // With both fields filled, a quantity of 0 is refused with its own message.
            Assert.Contains("Enter a quantity.", Tap("Button: Add additional item"));
            Run("answer OK");

            Assert.Empty(Requests("InsertQty_AdditionalItems"));
        }

        [Fact]
        public void LoadMoreAddsTheNextPageAndARefreshStartsAgainWithTheCount()
        {
            // The first page shows 10 of the 12 items.
            Assert.Contains("Button: Load more additional items (10 of 12 shown)", OpenSearch());

            string screen = Tap("Button: Load more");
            Assert.Contains("Row: 10 | FIB-410", screen);
            Assert.Contains("Row: 12 | CIV-510", screen);
            Assert.DoesNotContain("Load more", screen);
            // Load more asks for the window from index 10, and the button goes away once all 12
            // are shown.
            Assert.Single(Requests("&StartIndex=10&MaxIndex=20 "));

            // A refresh goes back to the first 10 rows and counts again, so the count was
            // requested twice.
            screen = Tap("Refresh");
            Assert.Contains("Row: 10 | FIB-410", screen);
            Assert.DoesNotContain("Row: 11 |", screen);
            Assert.Contains("Label: 12", screen);
            Assert.Contains("Button: Load more additional items (10 of 12 shown)", screen);
            Assert.Equal(2, Requests("CountSearchGARRALIAAdditionalItems").Length);

            // Item type 1 lists the two free text items, and one of them is refused when tapped.
            Pick("Picker (Item type)", 1);
            screen = Tap("Button: Search");
            Assert.Contains("Row: 2 | FT-910", screen);
            Assert.DoesNotContain("CBL-010", screen);
            Assert.Contains("Label: 2", screen);
            Assert.Contains("A free text item cannot be added.", Tap("Row: 1 | FT-900"));
        }

        [Fact]
        public void OfflineTheSearchKeepsItsList()
        {
            OpenSearch();
            Run("offline");

            // Offline, refresh and load more each warn and leave the ten loaded rows in place.
            Assert.Contains("No internet connection.", Tap("Refresh"));
            Assert.Contains("Row: 10 | FIB-410", Run("answer OK"));
            Assert.Contains("No internet connection.", Tap("Button: Load more"));
            string screen = Run("answer OK");
            Assert.Contains("Row: 1 | CBL-010", screen);
            Assert.Contains("Row: 10 | FIB-410", screen);
            // Only the first search reached the server.
            Assert.Single(Requests("/SearchGARRALIAAdditionalItems/"));
        }
    }
}
