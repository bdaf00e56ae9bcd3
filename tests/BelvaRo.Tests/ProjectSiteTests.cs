using System;
using System.Linq;
using System.Text.Json.Nodes;
using Android.StandIn;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Project sites (job 19) from the menu: the search, the list, a site's info, tasks and work
    /// orders, and the site milestones page with its date rules.
    /// </summary>
    public class ProjectSiteTests
    {
        /// <summary>Signs in and opens the list of every project site.</summary>
        static string OpenList()
        {
            SignIn();
            Run("menu");
            Tap("Row: Project sites");
            return Tap("Button: Search");
        }

        /// <summary>
        /// Opens the milestones page of site PS-0101, whose milestone ids and dates the milestone
        /// tests assert against, and returns that screen.
        /// </summary>
        static string OpenMilestones()
        {
            OpenList();
            Tap("Row: PS-0101");
            return Tap("Button: Milestones");
        }

        /// <summary>The number of the line holding the last text, found after the lines holding the texts before it.</summary>
        static int At(params string[] texts)
        {
            // Each text is searched for from the line after the previous match, so the texts must
            // appear in this order. For example, with lines "7. Label: MS B", "8. Label: Planned
            // date" and "9. Date: [..]", At("Label: MS B", "Label: Planned date", "Date:") skips
            // any Date line above MS B and returns 9.
            var lines = Screen.Text.Split('\n');
            int i = 0;
            foreach (string text in texts)
            {
                while (i < lines.Length && !lines[i].Contains(text))
                {
                    i++;
                }
                // Fails the test with the whole screen printed when a text is missing or appears
                // only above an earlier match.
                Assert.True(i < lines.Length, "No \"" + text + "\" after the others on the screen:\n" + Screen.Text);
                // Steps past the matched line, so the next text cannot match that same line.
                i++;
            }
            // Takes the number before the first dot of the last matched line, so every line this
            // returns from must start with its number and a dot.
            return int.Parse(lines[i - 1].Split('.')[0]);
        }

        /// <summary>Picks the date in a milestone's date field and taps its Save button.</summary>
        static string SaveDate(string milestone, string field, string date)
        {
            // The date is entered first and the Save button's line is looked up afterwards,
            // because At reads the screen as it is at the moment it is called.
            Run("date " + At("Label: " + milestone, "Label: " + field, "Date:") + " " + date);
            return Run("tap " + At("Label: " + milestone, "Label: " + field, "Button: Save"));
        }

        static string[] Updates()
        {
            // Gathers every milestone update and reason-code submission, so that a test can assert
            // nothing at all was sent.
            return Requests("UpdateProjectSiteMilestone").Concat(Requests("AddProjectSiteMilestoneReasonCode")).ToArray();
        }

        [Fact]
        public void TheSearchFillsItsPickersAndOpensTheSitesFound()
        {
            SignIn();
            Run("menu");
            string search = Tap("Row: Project sites");
            // The status picker is already filled when the search page opens.
            Assert.Contains("0=Open  1=In progress  2=Closed", search);

            // Each Select offers choices that must include the expected customer and then that
            // customer's project; the answer picks it.
            Assert.Contains("Customer Two Fibre", Tap("Button: Select"));
            Run("answer Customer Two Fibre");
            Assert.Contains("Fibre backbone east", Tap("Button: Select"));
            Run("answer Fibre backbone east");
            string list = Tap("Button: Search");

            // Only the sites of the chosen customer and project come back, so PS-0101 is absent.
            Assert.Contains("Row: PS-0104 | Airport Mast", list);
            Assert.Contains("Row: PS-0103 | Riverside Depot", list);
            Assert.DoesNotContain("PS-0101", list);
            // The search request carries user 101, the chosen customer 202 and the chosen project
            // 402.
            Assert.Single(Requests("GetAllProjectSites/ methodType=Get params=countryId=1&loginId=101&customerId=202&projectId=402"));

            // Another customer clears the project chosen for the first one.
            Run("back");
            Tap("Button: Customer Two Fibre");
            // Answering with the other customer puts the project button back to its empty Select
            // caption.
            Assert.Contains("Button: Select ...", Run("answer Customer One Mobile"));
            Tap("Button: Search");
            // The new search sends customer 201 with project 0, which shows the earlier project
            // was not kept.
            Assert.Single(Requests("GetAllProjectSites/ methodType=Get params=countryId=1&loginId=101&customerId=201&projectId=0&"));
        }

        [Fact]
        public void OfflineTheCustomerPickerWaitsForItsList()
        {
            SignIn();
            // Going offline before the page opens leaves it with no customer list to read.
            Run("offline");
            Run("menu");
            Tap("Row: Project sites");
            Run("answer OK");
            // With no customers loaded, Select opens no action sheet, and the app keeps no
            // failure.
            Assert.DoesNotContain("Actions:", Tap("Button: Select"));
            Assert.Empty(KeptFailures());
        }

        [Fact]
        public void TheListPagesFiltersRefreshesAndKeepsItsRowsOffline()
        {
            // The first page shows PS-0101 and offers a Load more button.
            Assert.Contains("Row: PS-0101", OpenList());

            string all = Tap("Button: Load more project sites");
            Assert.Contains("Row: PS-0104", all);
            Assert.DoesNotContain("Load more", all);
            // The second page is requested once; afterwards all four sites are stored locally.
            Assert.Single(Requests("startRowIndex=3&maximumRows=12"));
            using (var database = Database())
            {
                Assert.Equal(4, database.ExecuteScalar<int>("select count(*) from ProjectSiteModel"));
            }

            // Offline, the filter narrows the rows already loaded. "mill" matches the name Mill
            // Street, and "fibre backbone" matches PS-0103, whose project is Fibre backbone east;
            // an empty filter restores every row.
            Run("offline");
            string filtered = Type("Entry (Filter)", "mill");
            Assert.Contains("Row: PS-0102 | Mill Street", filtered);
            Assert.DoesNotContain("PS-0101", filtered);
            Assert.Contains("Row: PS-0103", Type("Entry (Filter)", "fibre backbone"));
            Assert.Contains("Row: PS-0101", Type("Entry (Filter)", ""));

            // Back online, opening a site and returning must leave the search box working; it
            // narrows by text, and an empty search brings PS-0101 back.
            Run("online");
            Tap("Row: PS-0104");
            Run("back");
            string found = Type("Search (Search)", "airport");
            Assert.Contains("Row: PS-0104", found);
            Assert.DoesNotContain("PS-0101", found);
            Assert.Contains("Row: PS-0102", Type("Search (Search)", "mill"));
            Assert.Contains("Row: PS-0101", Type("Search (Search)", ""));
            try
            {
                // Blanks the name of the second site in the server's answer; the refresh then
                // drops PS-0104 and shows the Load more button again.
                EditData(d => d["answers"]["GARRALIAProjectSite/GetAllProjectSites"][1]["Site_Name"] = null);
                string refreshed = Tap("Refresh: pull to refresh");
                Assert.DoesNotContain("PS-0104", refreshed);
                Assert.Contains("Button: Load more project sites", refreshed);
                // Two first-page requests: the one made when the list opened and the one made by
                // the pull to refresh.
                Assert.Equal(2, Requests("startRowIndex=1&maximumRows=10").Length);

                // A filter that matches nothing also passes a site with no name.
                Run("offline");
                Assert.DoesNotContain("Row:", Type("Entry (Filter)", "no such site"));
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void ASiteOpensItsInfoTasksAndWorkOrders()
        {
            OpenList();
            // The site page shows the site's info, here its name.
            Assert.Contains("Label: Mill Street", Tap("Row: PS-0102"));

            Tap("Button: Tasks");
            Tap("Row: Civil works");
            // Tapping a task asks which list to open; answering Services lists that task's
            // services.
            Assert.Contains("Row: SV-110 | Trench digging | WF Civil", Run("answer Services"));
            Run("back");
            Tap("Row: Cabling");
            Assert.Contains("Row: MS E | 03/10/2025 | Rescheduled | MS B", Run("answer Milestones"));
            // The Cabling task's milestones are read once, with its task id 202.
            Assert.Single(Requests("ReadProjectSiteTaskMilestones/ methodType=Get params=SR_Project_Site_Tasks_ID=202"));
            Run("back");
            Run("back");

            Assert.Contains("Row: WO-5001", Tap("Button: Work orders"));
            // The work orders request body is JSON that carries the site id 102.
            Assert.Contains("\"SR_Project_Site_ID\":102", Assert.Single(Requests("/GetAllWorkOrders methodType")));

            // Offline the site's details are not read, and its buttons wait for them.
            Run("back");
            Run("back");
            Run("offline");
            Tap("Row: PS-0102");
            // After each tap the screen is still the site page.
            Assert.Contains("Button: Tasks", Tap("Button: Tasks"));
            Assert.Contains("Button: Work orders", Tap("Button: Work orders"));
            // The details that were not read offline leave no kept failure.
            Assert.Empty(KeptFailures());
        }

        [Fact]
        public void SiteMilestonesSaveTheirDatesAndStatus()
        {
            // The milestones page opens showing a stored date of 2025-03-03.
            Assert.Contains("Label: 2025-03-03", OpenMilestones());

            // Each allowed change ends in a Success alert, which must be dismissed before the next
            // step.
            Assert.Contains("Alert: ATLAS: Success", SaveDate("MS B", "Planned date", "2025-03-04"));
            Run("answer OK");
            Assert.Contains("Alert: ATLAS: Success", SaveDate("MS F", "Forecast date", "2025-03-25"));
            Run("answer OK");
            Assert.Contains("Alert: ATLAS: Success", SaveDate("MS B", "Actual date", "2025-03-02"));
            Run("answer OK");
            // MS G's status picker and its Save button are found below MS G's label; index 0 is
            // sent as StatusValue=1.
            Run("pick " + At("Label: MS G", "Picker") + " 0");
            Run("tap " + At("Label: MS G", "Picker", "Button: Save"));
            Run("answer OK");

            // MS B's planned and actual dates go out as milestone 501, MS F's forecast as 503 and
            // MS G's status as 504, with user 101 where the request carries it.
            Assert.Single(Requests("UpdateProjectSiteMilestonePlanned/ methodType=Post params=ProjectSiteTaskMilestoneId=501&plannedDate=2025-03-04&UserId=101"));
            Assert.Single(Requests("params=ProjectSiteTaskMilestoneId=503&forecastDate=2025-03-25&Is_External=False"));
            Assert.Single(Requests("params=ProjectSiteTaskMilestoneId=501&actualDate=2025-03-02&UserId=101"));
            Assert.Single(Requests("params=ProjectSiteTaskMilestoneId=504&StatusValue=1&UserId=101&MilestoneType=MS_G"));
        }

        /// <summary>Chooses a category and a first reason code on the reason code page and submits them.</summary>
        static string SubmitReason(string category, string code)
        {
            // The first Select chooses the category, and the second chooses the reason code among
            // those offered for it.
            Tap("Button: Select");
            Run("answer " + category);
            Tap("Button: Select");
            Run("answer " + code);
            // Submitting must report success; the OK that dismisses it returns the milestones page
            // for the caller to check.
            Assert.Contains("successfully", Tap("Button: Submit"));
            return Run("answer OK");
        }

        [Fact]
        public void ReasonCodesAreAskedWhereTheRulesSayAndACancelRestoresTheDate()
        {
            OpenMilestones();
            // Moving MS E's planned date asks for a Change planned date reason before anything is
            // sent.
            string reason = SaveDate("MS E", "Planned date", "2025-03-13");
            Assert.Contains("Label: Change planned date", reason);
            // Cancel puts 2025-03-10 back in both the label and the date field, and sends nothing.
            string cancelled = Tap("Button: Cancel");
            Assert.Contains("Label: 2025-03-10", cancelled);
            Assert.DoesNotContain("Label: 2025-03-13", cancelled);
            Assert.DoesNotContain("Date: [2025-03-13]", cancelled);
            Assert.Empty(Updates());

            // A later MS B actual date asks for a Delay actual date reason; once it is submitted,
            // the new date is shown.
            Assert.Contains("Label: Delay actual date", SaveDate("MS B", "Actual date", "2025-03-05"));
            Assert.Contains("Label: 2025-03-05", SubmitReason("Customer", "Permit delay"));
            // Index 1 on MS B's status picker asks for a Change status reason.
            Run("pick " + At("Label: MS B", "Picker") + " 1");
            Assert.Contains("Label: Change status", Run("tap " + At("Label: MS B", "Picker", "Button: Save")));
            SubmitReason("Subcontractor", "Crew unavailable");
            // At finds the first On hold status after MS E's label; it must lie above MS F's
            // label, so the hold belongs to MS E.
            Assert.True(At("Label: MS E", "Picker (Status): [On hold]") < At("Label: MS F"), "MS E is not on hold");

            // Each reason request carries the encoded category and code, the action and the new
            // value. The status request also names milestone 502 and MS_E next to MS B, and index
            // 1 is sent as 2.
            Assert.Single(Requests("ProjectSiteTaskMilestoneIds=501&ReasonHistory=+Customer+-+Permit+delay++%2C&CurrentReasonAction=DelayActualDate&currentValue=2025-03-05&type=MS_B"));
            Assert.Single(Requests("ProjectSiteTaskMilestoneIds=501,502&ReasonHistory=+Subcontractor+-+Crew+unavailable++%2C&CurrentReasonAction=ChangeStatus&currentValue=2&type=MS_B&UserId=101&SR_Reason_IDs=31&MilestoneStatusHold=MS_B,MS_E"));
            // These reason-code changes went out only as reason requests, with no milestone
            // update.
            Assert.Empty(Requests("UpdateProjectSiteMilestone"));

            // The accepted hold is the status that a later change starts from.
            Run("pick " + At("Label: MS B", "Picker") + " 0");
            Assert.Contains("Alert: ATLAS: Success", Run("tap " + At("Label: MS B", "Picker", "Button: Save")));
            Run("answer OK");
            // Going back to index 0 saves directly, sent as StatusValue=1.
            Assert.Single(Requests("ProjectSiteTaskMilestoneId=501&StatusValue=1&UserId=101&MilestoneType=MS_B"));

            // Each milestone's hold reasons list the recorded action and reason; MS E's are read
            // with id 502.
            Assert.Contains("Row: Change planned date | Weather", Tap("Button: Hold reasons"));
            Run("back");
            Assert.Contains("Row: Delay actual date | Site access", Run("tap " + At("Label: MS E", "Button: Hold reasons")));
            Assert.Single(Requests("ReadProjectSiteMilestoneHoldReason/ methodType=Get params=ProjectSiteTaskMilestoneId=502"));
        }

        [Fact]
        public void HoldingMsBWhileMsEIsOnHoldHoldsMsF()
        {
            try
            {
                OpenList();
                // Before the milestones page reads its answer, the second milestone in it gets
                // status 2, the value sent for a hold.
                EditData(data => ((JsonArray)data["answers"]["GARRALIAProjectSite/ReadProjectSiteMilestones"])[1]["SR_Milestone_Status_ID"] = 2);
                Tap("Row: PS-0101");
                Tap("Button: Milestones");
                Run("pick " + At("Label: MS B", "Picker") + " 1");
                Run("tap " + At("Label: MS B", "Picker", "Button: Save"));
                SubmitReason("Subcontractor", "Crew unavailable");

                // With that milestone already held, holding MS B names MS F (503) with it instead,
                // and MS F's status shows On hold.
                Assert.Single(Requests("ProjectSiteTaskMilestoneIds=501,503&ReasonHistory=+Subcontractor+-+Crew+unavailable++%2C&CurrentReasonAction=ChangeStatus&currentValue=2&type=MS_B&UserId=101&SR_Reason_IDs=31&MilestoneStatusHold=MS_B,MS_F"));
                Assert.True(At("Label: MS F", "Picker (Status): [On hold]") < At("Label: MS G"), "MS F is not on hold");
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void DatesTheRulesRefuseShowTheRuleAndSendNothing()
        {
            OpenMilestones();
            // Each refused date or clear shows the rule it breaks. Planned dates must follow the
            // order MS B, MS E, MS F. A date can be cleared only after the later milestone's date
            // is empty. An MS E actual date needs an MS B actual date.
            Assert.Contains("The MS B planned date must be before the MS E planned date.", SaveDate("MS B", "Planned date", "2025-03-15"));
            Run("answer OK");
            Assert.Contains("The MS F planned date must be after the MS E planned date.", SaveDate("MS F", "Planned date", "2025-03-05"));
            Run("answer OK");
            Assert.Contains("The MS F planned date must be empty first.", Run("tap " + At("Label: MS E", "Label: Planned date", "Button: Clear")));
            Run("answer OK");
            Assert.Contains("The MS E planned date must be empty first.", Run("tap " + At("Label: MS B", "Label: Planned date", "Button: Clear")));
            Run("answer OK");
            Assert.Contains("The MS B actual date is required.", SaveDate("MS E", "Actual date", "2025-03-11"));
            // After the alert, the refused date is not displayed.
            Assert.DoesNotContain("Label: 2025-03-11", Run("answer OK"));

            // A mandatory site without an MS B planned date refuses an MS E actual date.
            try
            {
                // Empties the first milestone's planned date in the answer; going back and
                // reopening Milestones reads it again.
                EditData(data => ((JsonArray)data["answers"]["GARRALIAProjectSite/ReadProjectSiteMilestones"])[0]["Planned_Date"] = "");
                Run("back");
                Tap("Button: Milestones");
                Assert.Contains("The MS B planned date is required.", SaveDate("MS E", "Actual date", "2025-03-11"));
                Assert.DoesNotContain("Label: 2025-03-11", Run("answer OK"));
            }
            finally
            {
                ResetData();
            }
            // No refused step sent a milestone update or a reason code.
            Assert.Empty(Updates());
        }
    }
}
