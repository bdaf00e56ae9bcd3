/*
 * Signs in, opens a page from the menu and checks the profile, the to-do list and the country
 * setting against the canned server answers and the local user row. Rows extracts the text after
 * "Row: " on each line, so a whole row can be compared as one string. Tests that change answers
 * with EditData restore them with ResetData in finally, because later tests sign in against the
 * same data.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Android.StandIn;
using BelvaRo.DL.SQLite.Tables;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Area 6 (jobs 6-8): the profile, the to-do list and the country setting, opened from the menu.
    /// </summary>
    public class ProfileToDoCountryTests
    {
        /// <summary>
        /// Every test starts from a fresh sign-in and reaches its page through the menu.
        /// </summary>
        static string Open(string menuRow)
        {
            SignIn();
            Run("menu");
            return Tap("Row: " + menuRow);
        }

        static string[] Rows(string screen)
        {
            // Takes the text after "Row: " on each line, trimmed; for "Row: South Branch" the
            // result is "South Branch".
            return screen.Split('\n').Where(l => l.Contains("Row: ")).Select(l => l.Substring(l.IndexOf("Row: ") + 5).Trim()).ToArray();
        }

        [Fact]
        public void ProfileShowsTheEmailItsButtonsNeedAConnectionAndBackAsksToExit()
        {
            Assert.Contains("Label: john.doe@belvaro.example", Open("John Doe"));

            // While offline, both profile buttons stop at a connection alert.
            Run("offline");
            Assert.Contains("Alert: ATLAS: No internet connection.", Tap("Button: Change password"));
            Run("answer OK");
            Assert.Contains("Alert: ATLAS: No internet connection.", Tap("Button: E-mail notification"));
            Run("answer OK");
            Run("online");

            // Back on the profile asks before leaving: No keeps the profile on screen, and Yes
            // ends the app.
            Assert.Contains("Do you want to exit the application?", Run("back"));
            Assert.Contains("Label: john.doe@belvaro.example", Run("answer No"));
            Run("back");
            Run("answer Yes");
            Assert.True(Screen.Ended);
        }

        [Fact]
        public void TheToDoListShowsItsCountsOpensTheWorkOrdersOfAnActionAndRefreshes()
        {
            string screen = Open("To-do list");

            Assert.Contains("Work orders rejected by the supplier | 2", Rows(screen));
            Assert.Contains("Self assessment requests | 1", Rows(screen));

            Tap("Row: New milestones received");
            // The chosen action is sent in the JSON body of the single work order request.
            Assert.Contains("\"action\":\"Get_NewMilestoneReceived\"", Assert.Single(Requests("WorkOrders/GetAllWorkOrders")));

            Run("back");
            Tap("Refresh: pull to refresh");
            Assert.Equal(22, Requests("ReadToDoList").Length);
        }

        [Fact]
        public void TheNineActionsComeInOrderWithTheirTextsTheCountryAddsTheRestAndZeroOpensNothing()
        {
            // With both country flags false, exactly nine actions are listed, in this fixed order.
            EditData(data => data["answers"]["GARRALIACountry/ReadCountryProperties"] = JsonNode.Parse("{\"Contingency_Enabled\":false,\"IFB_Enabled\":false}"));
            try
            {
                string screen = Open("To-do list");

                Assert.Equal(new[]
                {
                    "Work orders rejected by the supplier | 2", "New milestones received | 5", "Work orders not sent to the subco | 3",
                    "Work orders waiting for the subco | 4", "Work orders with pending milestones | 0", "RFS work orders with services not RFS | 1",
                    "Documents to be approved | 2", "Documents uploaded and not sent | 1", "Documents received but not downloaded | 0"
                }, Rows(screen));

                // A row with a count of zero opens nothing: the to-do list stays on screen and no
                // work orders are requested.
                Assert.Contains("Title: To-do list", Tap("Row: Work orders with pending milestones | 0"));
                Assert.Empty(Requests("GetAllWorkOrders"));

                // Country properties that cannot be read add no task and leave the nine.
                EditData(data => data["answers"].AsObject().Remove("GARRALIACountry/ReadCountryProperties"));
                Run("menu");
                // Reopening from the menu reads the to-do list again, now without country
                // properties.
                Assert.Equal(9, Rows(Tap("Row: To-do list")).Length);
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void CountrySettingMarksTheCurrentBranchAndSetsTheChosenOneAsDefault()
        {
            string screen = Open("Country setting");
            Assert.Contains("Label: Selected branch", screen);
            Assert.Contains("Label: North Branch", screen);
            // The current branch is shown as a label, and the other branches are listed as rows.
            Assert.Contains("South Branch", Rows(screen));

            Tap("Row: South Branch");
            Assert.Contains("Alert: ATLAS: The country was set as default.", Tap("Button: Set as default"));

            // The chosen branch and the login id travel as query parameters.
            Assert.Contains("params=branchId=21&loginId=101", Assert.Single(Requests("SetCountryAsDefault")));
            using (var database = Database())
            {
                // After the change, the local user holds country 2 and branch 21 as its current
                // login.
                var user = database.Table<User>().Single();
                Assert.Equal("2", user.CurrentLoginCountry);
                Assert.Equal("21", user.CurrentLoginBranch);
            }
        }

        [Fact]
        public void TheServersCountryErrorsAreShown()
        {
            // The server's error message is shown as an alert when setting the default fails.
            EditData(data => data["answers"]["GARRALIACountry/SetCountryAsDefault"] = JsonNode.Parse("{\"IsSuccess\":false,\"ErrorMessage\":\"The branch is closed.\"}"));
            try
            {
                Open("Country setting");
                Tap("Row: East Branch");
                Assert.Contains("Alert: ATLAS: The branch is closed.", Tap("Button: Set as default"));

                EditData(data => data["answers"]["GARRALIACountry/GetCountries"] = JsonNode.Parse("{\"IsSuccess\":false,\"ErrorMessage\":\"No branches for this user.\"}"));
                // A failed branch read shows the server message as a label in place of the list.
                Assert.Contains("Label: No branches for this user.", Open("Country setting"));
            }
            finally
            {
                ResetData();
            }
        }
    }
}
