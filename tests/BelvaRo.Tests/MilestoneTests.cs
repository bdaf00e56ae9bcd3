/*
 * Drives a work order's Milestones tab and checks the screens and the requests sent for dates,
 * status, subcontractor changes, RFS and hold reasons. Open, SetDate and PickReason chain the
 * usual steps: open a milestone's page, set a date in the control below a label, and choose a
 * category and then a reason on the reason code page. Date checks depend on each milestone's
 * planned date and on its predecessor's actual date, so an out-of-plan change goes through the
 * reason page instead of being sent directly. Tests that edit the canned milestones with EditData
 * restore them with ResetData in finally.
 */
using System.Text.Json.Nodes;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Area 9: a work order's milestones from its Milestones tab (WO-5001: Site acquired, Tower
    /// built after it, Power on after that), their dates, status, subcontractor changes, RFS, hold
    /// reasons and the reason code page.
    /// </summary>
    public class MilestoneTests
    {
        /// <summary>
        /// Opens the tab and then the named milestone's detail page, returning that page's text.
        /// </summary>
        static string Open(string milestone)
        {
            OpenWorkOrderTab("Milestones");
            return Tap("Row: " + milestone);
        }

        static string SetDate(string label, string date)
        {
            // Line gives the label's screen line, and the date control is taken as the next line,
            // so the date command targets the control just below the label.
            return Run("date " + (Line("Label: " + label) + 1) + " " + date);
        }

        /// <summary>
        /// Reasons are chosen in two rounds through the same Select button: the first answer picks
        /// the category, the second a reason within it.
        /// </summary>
        static string PickReason(string category, string reason)
        {
            Tap("Button: Select");
            Run("answer " + category);
            Tap("Button: Select");
            return Run("answer " + reason);
        }

        [Fact]
        public void TheMilestonesTabListsFiltersAndSendsToTheSubco()
        {
            string screen = OpenWorkOrderTab("Milestones");
            Assert.Contains("Row: Tower built | Tower erection | North Hill | Active | Planned |", screen);
            Assert.Contains("Row: Power on | Power connection | River Bend | On hold | Delayed |", screen);

            // Filtering matches the site text without regard to case, so "river" keeps the River
            // Bend row only.
            screen = Type("Entry (Filter", "river");
            Assert.Contains("Row: Power on", screen);
            Assert.DoesNotContain("Row: Tower built", screen);

            Assert.Contains("Alert: ATLAS: The milestones were sent to the subcontractor.", Tap("Button: Send milestones"));
            // The work order, company and login ids travel as query parameters.
            Assert.Contains("pwoId=5001&Company_Id=301&loginId=101", Assert.Single(Requests("SendMilestonesToSubco")));
        }

        [Fact]
        public void AnActualDateAfterThePlannedDateAsksForAReasonCodeAndSendsIt()
        {
            Open("Tower built");
            // This date lies after Tower built's planned date, so saving opens the delay reason
            // page instead of sending the date.
            SetDate("Actual date", "2024-04-20");
            Assert.Contains("Label: Delay actual date", Tap("Button: Save actual date"));

            PickReason("Customer", "Access denied");
            Assert.Contains("Alert: ATLAS: The reason code was saved successfully.", Tap("Button: Submit"));
            Assert.Contains("Attribute: Completed late", Run("answer OK"));
            // Two reads of the milestones: the first opening and the refresh after the reason code
            // was saved.
            Assert.Equal(2, Requests("ReadWOMilestones/ methodType=Get params=woId=5001&").Length);

            string sent = Assert.Single(Requests("AddMilestoneReasonCode"));
            // Decoded, the reason history is " Customer - Access denied  ,". It is sent with the
            // action DelayActualDate and the new date as the current value.
            Assert.Contains("woMilestoneIds=802&onePWOID=5001&ReasonHistoryMileo=+Customer+-+Access+denied++%2C&CurrentReasonAction=DelayActualDate&currentValue=2024-04-20", sent);
            Assert.Contains("SR_Reason_IDs=21&", sent);
            // The date goes only with the reason code, never as a separate UpdateActualDate
            // request.
            Assert.Empty(Requests("UpdateActualDate"));
        }

        [Fact]
        public void DatesWithinThePlanAreSentStraightAway()
        {
            Open("Tower built");
            // A planned date of 2024-04-30 and then an actual date of 2024-04-25 are both within
            // plan, so each is sent straight away with no reason page.
            SetDate("Planned date", "2024-04-30");
            Assert.Contains("Alert: ATLAS: Success", Tap("Button: Save planned date"));
            Run("answer OK");
            SetDate("Actual date", "2024-04-25");
            Assert.Contains("Attribute: Completed on time", Tap("Button: Save actual date"));

            Assert.Contains("woMilestoneId=802&plannedDate=2024-04-30&", Assert.Single(Requests("UpdatePlannedDate")));
            Assert.Contains("woMilestoneId=802&actualDate=2024-04-25&", Assert.Single(Requests("UpdateActualDate")));
            Assert.Empty(Requests("ReadGARRALIAReasonCategory"));
        }

        [Fact]
        public void AnActualDateNeedsThePredecessorsActualDateAndMayNotPrecedeIt()
        {
            Open("Power on");
            SetDate("Actual date", "2024-01-15");
            // Power on's predecessor, Tower built, has no actual date yet, so the save is refused
            // before any request.
            Assert.Contains("Alert: ATLAS: Enter the actual date of the predecessor milestone first. (Tower built)", Tap("Button: Save actual date"));
            Run("answer OK");
            Run("back");

            Tap("Row: Tower built");
            SetDate("Actual date", "2024-03-01");
            string screen = Tap("Button: Save actual date");
            // Tower built's predecessor, Site acquired, already has a later actual date, so
            // 2024-03-01 is refused.
            Assert.Contains("Alert: ATLAS: The actual date cannot be before the actual date of the predecessor milestone. ( Site acquired)", screen);

            Assert.Empty(Requests("UpdateActualDate"));
            Assert.Empty(Requests("ReadGARRALIAReasonCategory"));

            // A predecessor that is not in the list does not stop the date.
            try
            {
                // Pointing Tower built at id 999, which no milestone has, leaves no predecessor to
                // check against.
                EditData(d => Milestones(d)[1]["Predecessor_ID"] = 999);
                Run("answer OK");
                Run("back");
                Run("back");
                // Leaving and reopening the Milestones row makes the page read the edited data.
                Tap("Row: Milestones");
                Tap("Row: Tower built");
                SetDate("Actual date", "2024-04-10");
                Assert.Contains("Attribute: Completed on time", Tap("Button: Save actual date"));
                Assert.Contains("woMilestoneId=802&actualDate=2024-04-10&", Assert.Single(Requests("UpdateActualDate")));
            }
            finally
            {
                ResetData();
            }
        }

        /// <summary>
        /// Gives the canned milestone array inside the ReadWOMilestones answer, so tests can edit
        /// milestones in place.
        /// </summary>
        static JsonArray Milestones(JsonObject data)
        {
            return data["answers"]["GARRALIAMilestones/ReadWOMilestones"]["Milestones"].AsArray();
        }

        [Fact]
        public void PuttingAMilestoneOnHoldHoldsEveryMilestoneAfterIt()
        {
            try
            {
                EditData(d =>
                {
                    // Power on's status is set to 1, and a copy named Fence built (id 804) is
                    // added with Site acquired (801) as its predecessor, so Site acquired gains a
                    // second follower.
                    Milestones(d)[2]["SR_Milestone_Status_ID"] = 1;
                    var fence = Milestones(d)[2].DeepClone();
                    fence["SR_WO_Milestone_ID"] = 804;
                    fence["Milestone_Name"] = "Fence built";
                    fence["Predecessor_ID"] = 801;
                    Milestones(d).Add(fence);
                });
                Open("Site acquired");
                // Picking status index 1 opens the reason page, titled Change status.
                Assert.Contains("Label: Change status", Pick("Picker (Status)", 1));
                PickReason("Customer", "Access denied");
                Tap("Button: Submit");
                // The held milestone and every milestone after it are sent together: 802 and 804
                // directly, and 803 through Tower built.
                Assert.Contains("woMilestoneIds=801,802,803,804&", Assert.Single(Requests("AddMilestoneReasonCode")));
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void ChangingTheStatusSendsItUnlessTheMilestoneIsReadyForService()
        {
            Assert.Contains("Picker (Status): [On hold]", Open("Power on"));
            // Index 0 is sent as MilestoneStatusId=1 at once, with no reason page.
            Assert.Contains("Alert: ATLAS: Success", Pick("Picker (Status)", 0));
            Assert.Contains("woMilestoneIds=803&MilestoneStatusId=1&", Assert.Single(Requests("UpdateWOMilestoneStatus")));
            Run("answer OK");
            Run("back");

            Tap("Row: Site acquired");
            // Site acquired is ready for service, so the change is refused and the picker is set
            // back to Active after the OK.
            Assert.Contains("Alert: ATLAS: The milestone status cannot be changed.", Pick("Picker (Status)", 2));
            Assert.Contains("Picker (Status): [Active]", Run("answer OK"));
            Assert.Single(Requests("UpdateWOMilestoneStatus"));
        }

        [Fact]
        public void SubcoChangesAreAcceptedOrRejectedWithAComment()
        {
            Open("Power on");
            Assert.Contains("Alert: ATLAS: Success", Tap("Button: Accept subcontractor changes"));
            // An accept is sent as CurrentAction=1 with an empty rejection comment.
            Assert.Contains("woMilestoneId=803&CurrentAction=1&RejectionComment=&", Assert.Single(Requests("Accept_RejectMilestone")));
            // The list is not reloaded until the success alert is dismissed; the second read
            // appears only after the OK.
            Assert.Single(Requests("ReadWOMilestones"));
            Run("answer OK");
            Assert.Equal(2, Requests("ReadWOMilestones/ methodType=Get params=woId=5001&").Length);
            Run("back");

            Tap("Row: Tower built");
            // For Tower built, accepting opens a confirmation page instead of sending at once.
            Assert.Contains("Label: Accept milestone", Tap("Button: Accept subcontractor changes"));
            Run("back");
            Assert.Contains("Prompt: ATLAS: Enter the rejection comment.", Tap("Button: Reject subcontractor changes"));
            // An empty comment is refused with its own alert, and nothing is sent.
            Assert.Contains("Alert: ATLAS: The rejection comment is required.", Run("answer "));
            Run("answer OK");
            Tap("Button: Reject subcontractor changes");
            Run("answer crane & hoist late");

            string[] sent = Requests("Accept_RejectMilestone");
            Assert.Equal(2, sent.Length);
            // A rejection is sent as CurrentAction=0, with the comment form-encoded.
            Assert.Contains("woMilestoneId=802&CurrentAction=0&RejectionComment=crane+%26+hoist+late&", sent[1]);
        }

        [Fact]
        public void SettingRfsSendsIt()
        {
            Open("Tower built");
            Assert.Contains("Label: RFS: Yes", Tap("Button: Set ready for service"));
            Assert.Contains("woMilestoneId=802&Is_RFS=1&WOId=5001", Assert.Single(Requests("UpdateWOMilestoneRFS")));

            try
            {
                // Marking Power on's work order as closed hides its RFS button.
                EditData(d => Milestones(d)[2]["Is_Closed_WO"] = 1);
                Run("answer OK");
                Run("back");
                Run("back");
                Tap("Row: Milestones");
                Assert.DoesNotContain("Set ready for service", Tap("Row: Power on"));
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void HoldReasonsListAndOpenTheirInfo()
        {
            OpenWorkOrderTab("Milestones");
            Tap("Row: Power on");
            Run("back");
            // Hold reasons open from the line just after the Power on row, not from the row
            // itself.
            string screen = Run("tap " + (Line("Row: Power on") + 1));
            Assert.Contains("Row: Change planned date | C01 Access denied |", screen);
            Assert.Contains("woMilestoneId=803", Assert.Single(Requests("ReadWOMilestoneHold")));

            screen = Tap("Row: Delay actual date");
            Assert.Contains("Label: S01 Crew unavailable", screen);
            Assert.Contains("Label: New value", screen);
        }

        [Fact]
        public void TheReasonCodePageNeedsACodeAndItsFreeTextAndCancellingLeavesTheMilestone()
        {
            Open("Power on");
            SetDate("Planned date", "2024-01-20");
            Assert.Contains("Label: Change planned date", Tap("Button: Save planned date"));

            // Submitting with no reason chosen is refused.
            Assert.Contains("Alert: ATLAS: The reason code is required.", Tap("Button: Submit"));
            Run("answer OK");
            Assert.Contains("Editor (Free text)", PickReason("Customer", "Other FreeText"));
            Tap("Button: Other FreeText");
            Assert.Contains("Editor (Free text)", Run("answer Other FreeText"));
            // Submit stays refused while the free text is empty.
            Assert.Contains("Alert: ATLAS: The free text is required.", Tap("Button: Submit"));
            Run("answer OK");

            // Cancel returns to the milestone with the planned date still 2024-02-01, and neither
            // the reason code nor the date is sent.
            string screen = Tap("Button: Cancel");
            Assert.Contains("Label: Power on", screen);
            Assert.Contains("Date: [2024-02-01]", screen);
            Assert.Empty(Requests("AddMilestoneReasonCode"));
            Assert.Empty(Requests("UpdatePlannedDate"));
        }
    }
}
