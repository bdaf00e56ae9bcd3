using System;
using System.Linq;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Area 10 (jobs 15 and 17): the SRM tab and the IFB audits of work order 5001.
    /// </summary>
    public class SrmIfbTests
    {
        [Fact]
        public void TheSrmTabShowsItsInfoAndOpensItsFourListsWithRefresh()
        {
            string screen = OpenWorkOrderTab("SRM");
            // The SRM info fills its labels and pickers, and plants are read for branch 11.
            Assert.Contains("Label: jdoe", screen);
            Assert.Contains("Picker (Requester): [Anna Smith]", screen);
            Assert.Contains("Picker (Recipient): [South Site Team]", screen);
            Assert.Contains("Picker (Plant): [South Plant]", screen);
            Assert.Contains("params=branch_ID=11", Assert.Single(Requests("GetPlants")));

            // Each entry pairs a list's button with its request method and a row the list must
            // show.
            var lists = new[]
            {
                ("PO info", "GetPOInfo", "Row: 1 | SHC-1001 | PO-4501-10 | CAB-100"),
                ("SCLIs", "GetSCLIsInfo", "Row: Cable installation | MDM-7001"),
                ("Compare PO", "GetComparePoInfo", "Row: MNT-200 | 2 | 2 | Galvanised"),
                ("Transaction history", "GetSRMTransactionHistory", "Row: PO-4501 | 2 | asmith")
            };
            foreach (var (button, method, row) in lists)
            {
                Assert.Contains(row, Tap("Button: " + button));
                Tap("Refresh: pull to refresh");
                // Opening the list and pulling to refresh make two requests for work order 5001.
                Assert.Equal(2, Requests(method).Count(l => l.Contains("WOID=5001")));
                // Back returns to the SRM tab for the next button.
                Run("back");
            }
        }

        [Fact]
        public void TransactionDatesShowInTheDeviceFormatAndAnEmptyOneStaysEmpty()
        {
            string lang = Environment.GetEnvironmentVariable("LANG");
            // Sets the locale to US English so dates read month first with AM or PM; the previous
            // value is restored in finally.
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            // Empties the creation date of the second history entry.
            EditData(data => data["answers"]["SDTSRM/GetSRMTransactionHistory"][1]["ISISCreationDate2"] = "");
            try
            {
                OpenWorkOrderTab("SRM");
                string screen = Tap("Button: Transaction history");

                Assert.Contains("Row: SC-9001 | 1 | jdoe | 02/20/2026 02:07 PM | Created", screen);
                // The emptied date leaves its row with no date shown.
                Assert.Contains("Row: PO-4501 | 2 | asmith | Ordered", screen);
            }
            finally
            {
                ResetData();
                Environment.SetEnvironmentVariable("LANG", lang);
            }
        }

        [Fact]
        public void IfbListsTheAuditsAcceptsRejectsWithACommentReloadsAndOpensDetails()
        {
            string screen = OpenWorkOrderTab("IFB");
            Assert.Contains("Row: WO-5001 | PS-701 | SV-801 | Cabling | Site audit | Normal | Waiting for approval", screen);
            Assert.Contains("Row: WO-5001 | PS-702 | SV-802 | Mounting | Site audit | Normal | Accepted", screen);
            // Only the audit waiting for approval offers Accept.
            Assert.Single(screen.Split('\n'), l => l.Contains("Button: Accept"));

            Assert.Contains("Accept this audit?", Tap("Button: Accept"));
            Assert.Contains("The audit was accepted.", Run("answer OK"));
            Run("answer OK");
            // Accepting sends the transaction, role, user, work order and project service ids,
            // then reloads the list for a second read.
            Assert.Contains("Transactions_ID=501&actionRoleId=58&actionTakerId=101&pwoId=5001&projectServiceId=701&countryId=1&loginId=101",
                Assert.Single(Requests("AcceptAudit")));
            Assert.Equal(2, Requests("GetIFBTransactionsList").Length);

            Assert.Contains("Reject this audit?", Tap("Button: Reject"));
            Assert.Contains("Prompt: ATLAS: Why is the audit rejected?", Run("answer OK"));
            Assert.Contains("The audit was rejected.", Run("answer labels & seals missing"));
            Run("answer OK");
            // The reject reason is URL-encoded, with & sent as %26; the reject reloads the list
            // again, and the refresh below makes a fourth read.
            Assert.Contains("RejectReason=labels+%26+seals+missing&actionTakerId=101&pwoId=5001", Assert.Single(Requests("RejectAudit")));
            Assert.Equal(3, Requests("GetIFBTransactionsList").Length);

            Tap("Refresh: pull to refresh");
            Assert.Equal(4, Requests("GetIFBTransactionsList").Length);

            Assert.Contains("Site audit 501", Tap("Button: Details"));
            Assert.Contains("params=Transactions_ID=501", Assert.Single(Requests("ViewDetails")));
        }

        [Fact]
        public void WhatCannotBeReadShowsNothingAndNoLongerLoads()
        {
            OpenWorkOrder("WO-5001");
            try
            {
                EditData(d =>
                {
                    // Removes the answers for the SRM info, the transaction history and audit
                    // 501's details, so those reads fail.
                    foreach (string key in new[] { "SDTSRM/GetSRMInfo", "SDTSRM/GetSRMTransactionHistory", "SDTIFB/ViewDetails?Transactions_ID=501" })
                    {
                        d["answers"].AsObject().Remove(key);
                    }
                });
                // The SRM tab opens without showing Busy.
                Assert.DoesNotContain("Busy", Tap("Row: SRM"));
                string history = Tap("Button: Transaction history");
                // The history shows Not available instead of Busy.
                Assert.Contains("Label: Not available.", history);
                Assert.DoesNotContain("Busy", history);
                Run("back");
                Run("back");

                Tap("Row: IFB");
                Assert.DoesNotContain("Busy", Tap("Button: Details"));
                Run("back");
                // With the audit list answer removed, a refresh shows Not available.
                EditData(d => d["answers"].AsObject().Remove("SDTIFB/GetIFBTransactionsList"));
                Assert.Contains("Label: Not available.", Tap("Refresh: pull to refresh"));
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void CancellingTheConfirmationOrTheRejectPromptSendsNothing()
        {
            OpenWorkOrderTab("IFB");

            Tap("Button: Accept");
            Run("answer Cancel");
            Tap("Button: Reject");
            // OK on the reject confirmation opens the prompt, which is then cancelled.
            Run("answer OK");
            string screen = Run("answer Cancel");

            Assert.DoesNotContain("Prompt:", screen);
            Assert.Empty(Requests("AcceptAudit"));
            Assert.Empty(Requests("RejectAudit"));
            // Only the list's first load reached the server.
            Assert.Single(Requests("GetIFBTransactionsList"));
        }
    }
}
