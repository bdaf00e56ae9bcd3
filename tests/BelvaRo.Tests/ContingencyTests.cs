using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Contingencies (job 16), from work order WO-5001's Contingencies tab: the list, send mail,
    /// details, accept, reject and edit, and the rules they rest on.
    /// </summary>
    public class ContingencyTests
    {
        /// <summary>Opens the details of the first contingency (701, no reason code needed).</summary>
        static string OpenFirst()
        {
            OpenWorkOrderTab("Contingencies");
            return Tap("Generator rental");
        }

        [Fact]
        public void TheListShowsTranslatedStatusesSendsTheMailAndOpensARow()
        {
            string list = OpenWorkOrderTab("Contingencies");
            // Each row joins its fields with " | " and ends with the translated status.
            Assert.Contains("Night shift access | 1 | 11/10/2026 | Waiting for approval", list);
            Assert.Contains("Crane lift | 1 | 10/20/2026 | Accepted", list);

            Assert.Contains("The contingencies were sent to the subcontractor.", Tap("Button: Send contingencies"));
            Assert.Contains("params=PWO_ID=5001&CountryID=1&USERID=101&WO_Contingency_STATUS_ID=0", Requests("SendMailContingency")[0]);
            // Dismisses the confirmation so the rows can be tapped.
            Run("answer OK");

            string details = Tap("Crane lift");
            Assert.Contains("Storm damage", details);
            // An accepted contingency no longer offers Reject.
            Assert.DoesNotContain("Button: Reject", details);
        }

        [Fact]
        public void AcceptSendsTheResponsibilityAndTheDetailsAndListShowIt()
        {
            OpenFirst();
            Tap("Button: Accept contingency");
            // The picker index maps to the posted id plus one: index 1 is sent as
            // ResposabilityID=2, and index 3 below as 4.
            Pick("Picker (Responsibility)", 1);
            Type("Editor (Comment)", "Generator & cable needed");

            Assert.Contains("Done successfully.", Tap("Button: Accept contingency"));
            string details = Run("answer OK");

            Assert.Contains("WO_Contingency_SERVICEId=701&Contingency_SERVICE_ID=31&ReasonID=&ReasonName=&AcceptComment=Generator+%26+cable+needed&ResposabilityID=2&ResposabilityText='&Login_ID=101&woId=5001&Master_Missions_ID=8001", Requests("AcceptWOContignecyService")[0]);
            Assert.Contains("Label: Accepted", details);
            Assert.DoesNotContain("Button: Accept contingency", details);
            Run("back");
            // The list is read once on opening and again on returning, so it shows the new status.
            Assert.Equal(2, Requests("ReadSDTWOContingencies").Length);
        }

        [Fact]
        public void AcceptAsksForAReasonCodeWhereTheServiceNeedsOne()
        {
            OpenWorkOrderTab("Contingencies");
            Tap("Night shift access");
            Tap("Button: Accept contingency");
            // A reason code cannot be added before a responsibility is chosen.
            Assert.Contains("Fill in every contingency field.", Tap("Button: Add a reason code"));
            Run("answer OK");
            Pick("Picker (Responsibility)", 1);
            // With a responsibility chosen, the reason code page replaces the accept form.
            Assert.DoesNotContain("Button: Accept contingency", Tap("Button: Add a reason code"));
            Assert.Contains("The reason code is required.", Tap("Button: Submit"));
            Run("answer OK");
            Tap("Button: Select");
            Run("answer Customer");
            Tap("Button: Select");
            Run("answer Other FreeText");
            // The "Other" reason is checked after the reason code itself and requires free text.
            Assert.Contains("The free text is required.", Tap("Button: Submit"));
            Run("answer OK");
            // No refused step posts anything.
            Assert.Empty(Requests("AcceptWOContignecyService"));

            Type("Editor (Free text)", "Gate & fence locked");
            Assert.Contains("Done successfully.", Tap("Button: Submit"));
            string accept = Run("answer OK");

            // The typed free text is posted as ReasonName, next to reason 23.
            Assert.Contains("WO_Contingency_SERVICEId=702&Contingency_SERVICE_ID=32&ReasonID=23&ReasonName=Gate+%26+fence+locked&AcceptComment='&ResposabilityID=2", Requests("AcceptWOContignecyService")[0]);
            Assert.Contains("Title: Accept contingency", accept);
            // Once accepted, the page offers no more actions.
            Assert.DoesNotContain("Button:", accept);
            Assert.Contains("Label: Accepted", Run("back"));
        }

        [Fact]
        public void RejectAsksForACommentAndCancellingSendsNothing()
        {
            OpenFirst();
            Assert.Contains("Prompt: Enter the rejection comment.", Tap("Button: Reject"));
            // Cancelling the prompt posts nothing.
            Run("answer Cancel");
            Assert.Empty(Requests("RejectContingency"));

            Tap("Button: Reject");
            // The prompt's answer becomes the rejection comment.
            Assert.Contains("The contingency was rejected.", Run("answer Price & rate too high"));
            Assert.Contains("params=PWO_ID=5001&Contingencyid=701&rejectComment=Price+%26+rate+too+high", Requests("RejectContingency")[0]);
            Assert.Contains("Send contingencies", Run("answer OK"));
        }

        [Fact]
        public void EditSendsTheChosenServiceAndTheDetailsStillOpenAccept()
        {
            OpenFirst();
            Tap("Button: Edit contingency");
            // Editing without choosing a service is refused before any post.
            Assert.Contains("Fill in every contingency field.", Tap("Button: Edit contingency"));
            Run("answer OK");
            Assert.Empty(Requests("UpdateContingency"));

            Tap("Button: Select");
            // The chosen service's code is shown as soon as it is picked.
            Assert.Contains("Label: TRC-04", Run("answer Traffic control"));
            Tap("Button: Edit contingency");
            string details = Run("answer OK");

            Assert.Contains("params=Contingency_SERVICE_ID=34&SR_WO_Contingency_SERVICE_ID=701", Requests("UpdateContingency")[0]);
            Assert.Contains("Label: Traffic control", details);
            Assert.Contains("Title: Accept contingency", Tap("Button: Accept contingency"));
            Assert.Contains("Label: Traffic control", Run("back"));
            // Reopening the edit form clears the earlier choice.
            Assert.Contains("Button: Select ...", Tap("Button: Edit contingency"));

            // Offline the service list is not read, and its picker does nothing.
            Run("back");
            // Switches the device off line.
            Run("offline");
            Tap("Button: Edit contingency");
            Run("answer OK");
            // No choice sheet opens, and not reading the service list is not kept as a failure.
            Assert.DoesNotContain("Actions:", Tap("Button: Select"));
            Assert.Empty(KeptFailures());
        }

        [Fact]
        public void AcceptRefusesAnUndefinedOrUnnamedOtherResponsibility()
        {
            OpenFirst();
            Tap("Button: Accept contingency");
            Assert.Contains("Fill in every contingency field.", Tap("Button: Accept contingency"));
            Run("answer OK");
            // Index 0 is not a defined responsibility and is refused.
            Pick("Picker (Responsibility)", 0);
            Assert.Contains("Fill in every contingency field.", Tap("Button: Accept contingency"));
            Run("answer OK");
            // Index 3 shows an entry for naming the responsibility, which must be filled.
            Assert.Contains("Entry (Other responsibility)", Pick("Picker (Responsibility)", 3));
            Assert.Contains("Fill in every contingency field.", Tap("Button: Accept contingency"));
            Run("answer OK");
            Assert.Empty(Requests("AcceptWOContignecyService"));

            Type("Entry (Other responsibility)", "Landlord");
            Tap("Button: Accept contingency");
            // The typed name is posted as ResposabilityText.
            Assert.Contains("ResposabilityID=4&ResposabilityText=Landlord", Requests("AcceptWOContignecyService")[0]);
        }
    }
}
