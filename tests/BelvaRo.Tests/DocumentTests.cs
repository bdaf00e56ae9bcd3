/*
 * Drives the app through a work order's Document tab and checks three things: the screen text, the
 * requests the app sent and the rows written to the local database. Tests that change the canned
 * server answers through EditData restore them with ResetData in a finally block, so later tests
 * start from the default data again. Each Tap or Run acts on the screen the previous step left, so
 * the order of calls inside a test matters. Download tests build the expected saved path under the
 * device's Download folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Android.StandIn;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Documents (job 18) and their background download (job 21), from work order WO-5001's
    /// Document tab.
    /// </summary>
    public class DocumentTests
    {
        /// <summary>
        /// Root of the device's public download folder. The upload test writes its source file
        /// here, and Saved builds the download target beneath it.
        /// </summary>
        static string Downloads => Path.Combine(StandInDevice.ExternalStorage, "Download");

        /// <summary>
        /// Full path where a downloaded document is expected, in the ATLAS-GARRALIA-DOCs subfolder.
        /// For example, Saved("power-plan") ends in Download/ATLAS-GARRALIA-DOCs/power-plan.
        /// </summary>
        static string Saved(string name) => Path.Combine(Downloads, "ATLAS-GARRALIA-DOCs", name);

        /// <summary>
        /// Starting point for most tests: opens the Document tab, then the work order scope, and
        /// returns that list's screen so callers can assert on its rows.
        /// </summary>
        static string OpenWorkOrderDocuments()
        {
            OpenWorkOrderTab("Document");
            return Tap("Button: Work order documents");
        }

        /// <summary>Taps a document row and chooses an entry of its action sheet.</summary>
        static string Choose(string row, string action)
        {
            Tap(row);
            // Run answers the action sheet that the tap opened, so the returned text is the screen
            // left by the chosen action.
            return Run("answer " + action);
        }

        /// <summary>
        /// Only lines containing ". Row: " are counted, so buttons and labels on the same screen
        /// are left out; a page of ten history entries gives 10.
        /// </summary>
        static int Rows(string screen) => screen.Split('\n').Count(l => l.Contains(". Row: "));

        [Fact]
        public void TheDocumentTabCountsEachScopeAndOpensItsList()
        {
            string types = OpenWorkOrderTab("Document");

            // The number after each scope button is that scope's document count; the three buttons
            // match the three count reads checked next.
            Assert.Contains("Button: Work order documents 3", types);
            Assert.Contains("Button: Site documents 2", types);
            Assert.Contains("Button: Project documents 2", types);
            Assert.Equal(3, Requests("ReadWODocumentsCount").Length);
            string site = Tap("Button: Site documents");
            Assert.Contains("Row: DOC-1211", site);
            // Only the work order scope offers adding a miscellaneous document; the site and
            // project lists do not.
            Assert.DoesNotContain("Add miscellaneous", site);
            Run("back");
            Assert.Contains("Row: DOC-1222", Tap("Button: Project documents"));
            Run("back");
            string workOrder = Tap("Button: Work order documents");
            Assert.Contains("Row: DOC-1201", workOrder);
            Assert.Contains("Button: Add miscellaneous document", workOrder);
        }

        [Fact]
        public void SendToSubcoPostsTheDocument()
        {
            OpenWorkOrderDocuments();

            Assert.Contains("The document was sent.", Choose("Row: DOC-1201", "Send documents to subco"));
            // Assert.Single both checks that exactly one SendToSubco request was made and returns
            // it, so its body fields can be checked.
            string sent = Assert.Single(Requests("SendToSubco"));
            Assert.Contains("\"WOID\":\"5001\"", sent);
            Assert.Contains("\"DocumentId\":\"1201\"", sent);
        }

        [Fact]
        public void AVersionOpensFromTheInfoListAndIsDeletedOnlyOnceConfirmed()
        {
            OpenWorkOrderDocuments();
            // The Info list shows one row per version, as file name and version number.
            Assert.Contains("Row: site-survey.pdf | v1", Choose("Row: DOC-1201", "Info"));

            Assert.Contains("Label: Survey of the site, version 2", Tap("Row: site-survey.pdf | v2"));
            Tap("Button: Delete this version");
            // Answering No closes the confirmation without a request, so the second attempt below
            // is the only deletion sent.
            Run("answer No");
            Assert.Empty(Requests("DeleteDocumentVersion"));
            Tap("Button: Delete this version");
            Run("answer Yes");

            // The version id 12012 and the last update id 101 travel as query parameters of the
            // single deletion request.
            Assert.Contains("params=Sr_Doc_Version_Id=12012&Last_Update_Id=101", Assert.Single(Requests("DeleteDocumentVersion")));
            Assert.Contains("Title: Document", Run("answer OK"));
            // Two info reads: the first opening plus one more after the deletion was confirmed
            // with OK.
            Assert.Equal(2, Requests("GetDocumentInfo/").Length);
        }

        [Fact]
        public void ARefusedDeletionShowsTheServerAnswerAndOlderVersionsOfferNoDeletion()
        {
            try
            {
                // A plain message as the canned answer makes the server refuse the deletion.
                EditData(d => d["answers"]["GARRALIADocuments/DeleteDocumentVersion"] = "The version is locked.");
                OpenWorkOrderDocuments();
                Choose("Row: DOC-1201", "Info");
                // Only the newest version, v2, offers the delete button; v1 does not.
                Assert.DoesNotContain("Delete this version", Tap("Row: site-survey.pdf | v1"));
                Run("back");
                Tap("Row: site-survey.pdf | v2");
                Tap("Button: Delete this version");

                string refused = Run("answer Yes");

                Assert.Contains("Alert: ATLAS: The version is locked.", refused);
                // After the refusal alert the user stays on the Info page and is not sent back to
                // the document list.
                Assert.Contains("Title: Info", Run("answer OK"));

                // A list that cannot be read shows that there is nothing, and no longer loads.
                EditData(d => d["answers"].AsObject().Remove("GARRALIADocuments/GetDocumentInfo"));
                // The two backs leave the Info pages, so that another document row can be chosen.
                Run("back");
                Run("back");
                string failed = Choose("Row: DOC-1202", "Info");
                Assert.Contains("Label: No documents.", failed);
                // The failed read leaves no busy indicator behind.
                Assert.DoesNotContain("Busy", failed);
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void HistoryLoadsTenAtATimeWithItsCountAndEachOpeningRefillsTheOfflineTable()
        {
            OpenWorkOrderDocuments();

            // History loads in pages of ten: with 12 entries the first page shows 10 rows and the
            // button reports 10 of 12.
            string first = Choose("Row: DOC-1201", "Document history");
            Assert.Equal(10, Rows(first));
            Assert.Contains("Button: Load more history (10 of 12)", first);
            string all = Tap("Button: Load more history");

            Assert.Equal(12, Rows(all));
            Assert.DoesNotContain("Load more", all);
            // The load-more request starts at index 10, right after the ten rows already shown.
            Assert.Contains("startRowIndex=10&maximumRows=20", Requests("GetAllDocumentHistory ").Last());
            // Newer versions come first: the v2 entries appear above the v1 entries.
            Assert.True(all.IndexOf("| v2 |") < all.IndexOf("| v1 |"));
            using (var database = Database())
            {
                // All 12 loaded entries, from both pages, are kept in the offline history table
                // for document 1201.
                Assert.Equal(12, database.ExecuteScalar<int>("select count(*) from SR_Document_History_Entity where SR_Document_Id = 1201"));
            }

            Run("back");
            string other = Choose("Row: DOC-1202", "Document history");

            Assert.Equal(2, Rows(other));
            using (var database = Database())
            {
                // Opening another document's history replaces the table: only the two rows of 1202
                // remain and none of 1201.
                Assert.Equal(new[] { 1202, 1202 }, database.Query<Row>("select SR_Document_Id from SR_Document_History_Entity").Select(r => r.SR_Document_Id));
            }
        }

        /// <summary>
        /// Mapping type for the history query above; it reads only the document id column.
        /// </summary>
        class Row
        {
            public int SR_Document_Id { get; set; }
        }

        [Fact]
        public void EditSendsTheChosenCategoryAndSubcoAccess()
        {
            OpenWorkOrderDocuments();
            // Edit opens with the document's current category, WO Ad-hoc, already selected.
            Assert.Contains("Picker (Category): [WO Ad-hoc]", Choose("Row: DOC-1201", "Edit"));

            // Picking index 1 and toggling the switch give category 402 and SubcoAccess=True in
            // the request checked below.
            Pick("Picker (Category)", 1);
            Tap("Switch");

            Assert.Contains("Done successfully.", Tap("Button: Save"));
            Assert.Contains("params=SR_Document_ID=1201&SR_Doc_Category_Id=402&SubcoAccess=True", Assert.Single(Requests("EditDocument")));

            // With no ad hoc info there are no categories, and a save has nothing to send.
            try
            {
                // An empty ad hoc info list leaves the category picker with nothing to choose.
                EditData(d => d["answers"]["GARRALIADocuments/GetAdHocInfo"] = new JsonArray());
                Run("answer OK");
                Run("back");
                Choose("Row: DOC-1201", "Edit");
                Assert.Contains("Nothing was changed.", Tap("Button: Save"));
                // There is still only the earlier EditDocument request, so the save with no
                // categories sent nothing.
                Assert.Single(Requests("EditDocument"));
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void UploadSendsTheChosenFileAndReloadsTheList()
        {
            OpenWorkOrderDocuments();
            // The file that the chooser is answered with must exist in the Download folder, so the
            // test creates one there first.
            Directory.CreateDirectory(Downloads);
            File.WriteAllText(Path.Combine(Downloads, "cable-test.txt"), "cable test");
            Choose("Row: DOC-1201", "Upload");

            // An edition of 3.1 is not accepted, so the upload button does not show; the whole
            // number 3 is typed before the button is tapped.
            Assert.DoesNotContain("Choose a file", Type("Entry (Edition)", "3.1"));
            Type("Entry (Edition)", "3");
            Type("Editor (Description)", "Third edition");
            Tap("Button: Choose a file and upload");
            Assert.Contains("Document uploaded.", Run("answer cable-test.txt"));

            string upload = Assert.Single(Requests("UploadDocument"));
            // The JSON body carries the document, definition, user and work order ids, version 2,
            // the typed edition and description, and the chosen file name.
            Assert.Contains("\"SR_Document_Id\":1201,\"SR_Doc_Def_Id\":1301,\"UserId\":101,\"version\":2,\"Edition\":\"3\",\"Description\":\"Third edition\",\"PWO_ID\":5001,\"FileName\":\"cable-test.txt\"", upload);
            // The file content is sent as the Base64 of its UTF-8 bytes, followed by Scope 3.
            Assert.Contains("\"fileBytes\":\"" + Convert.ToBase64String("cable test"u8.ToArray()) + "\",\"Scope\":3", upload);
            Assert.Contains("Title: Document", Run("answer OK"));
            // A second ReadWODocuments request shows that the list reloaded after the OK.
            Assert.Equal(2, Requests("ReadWODocuments/").Length);
        }

        [Fact]
        public void AddMiscellaneousSendsTheAdHocDocumentAndANameInUseKeepsThePage()
        {
            // LANG is switched to German for this test and restored in finally, so the date format
            // checked below is tested under a non-default locale.
            string lang = Environment.GetEnvironmentVariable("LANG");
            Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
            try
            {
                OpenWorkOrderDocuments();
                string page = Tap("Button: Add miscellaneous document");
                Assert.Contains("Picker (Category): [WO Ad-hoc]", page);
                // The add page starts without its add button; the button is tapped below once a
                // name and an owner are set.
                Assert.DoesNotContain("Button: Add miscellaneous document", page);
                Type("Entry (Name)", "Cable & duct sheet");
                Pick("Picker (Owner)", 2);

                Assert.Contains("The document was added.", Tap("Button: Add miscellaneous document"));
                // The name is form-encoded, with & as %26 and spaces as +. Owner index 2 is sent
                // as Owner=3, and 401 is the preselected WO Ad-hoc category.
                Assert.Contains("params=pWoId=5001&sRDocName=Cable+%26+duct+sheet&sRDocScopeId=2&sRDocCategoryId=401&Owner=3&", Assert.Single(Requests("AddNewAdHoc")));
                // Whatever the locale, lastUpdateDate has slash-separated two-digit fields, a
                // four-digit year and a colon-separated time.
                Assert.Matches("&lastUpdateDate=\\d\\d/\\d\\d/\\d{4} \\d\\d:\\d\\d:\\d\\d&", Requests("AddNewAdHoc")[0]);
                Assert.Contains("Title: Document", Run("answer OK"));

                // An answer of -1 means the name is already used: an alert appears and the page
                // stays open with the typed name kept.
                EditData(d => d["answers"]["GARRALIADocuments/AddNewAdHoc"] = "-1");
                Tap("Button: Add miscellaneous document");
                Type("Entry (Name)", "Cable test sheet");
                Assert.Contains("already exists", Tap("Button: Add miscellaneous document"));
                Assert.Contains("Entry (Name): [Cable test sheet]", Run("answer OK"));

                // Ad hoc info without the WO ad-hoc category leaves the category empty.
                EditData(d =>
                {
                    // Renaming the first ad hoc category removes WO Ad-hoc, so no category is
                    // preselected and sRDocCategoryId=0 is sent.
                    d["answers"]["GARRALIADocuments/GetAdHocInfo"][0]["SR_Doc_Category_Name"] = "Site survey";
                    d["answers"]["GARRALIADocuments/AddNewAdHoc"] = "1306";
                });
                Run("back");
                Tap("Button: Add miscellaneous document");
                Type("Entry (Name)", "Cable log");
                Assert.Contains("The document was added.", Tap("Button: Add miscellaneous document"));
                Assert.Contains("sRDocCategoryId=0&", Requests("AddNewAdHoc").Last());
            }
            finally
            {
                ResetData();
                Environment.SetEnvironmentVariable("LANG", lang);
            }
        }

        [Fact]
        public void DownloadSavesTheFileRecordsItAndNotifies()
        {
            OpenWorkOrderDocuments();
            // The confirmation shows the file name and its size in KB before anything is
            // downloaded.
            Assert.Contains("Do you want to download site-survey.pdf ( 2 KB) ?", Choose("Row: DOC-1201", "Download"));

            Assert.Contains("Document downloaded: site-survey.pdf", Run("answer Yes"));
            // The saved name adds the work order ref before the extension, so site-survey.pdf
            // becomes site-survey_WO-5001.pdf.
            Assert.StartsWith("%PDF-1.4", File.ReadAllText(Saved("site-survey_WO-5001.pdf")));
            using (var database = Database())
            {
                // Exactly one record is kept: document 1201, version id 12012, version 2 and the
                // saved path.
                var row = database.Query<Downloaded>("select * from DocumentDwonloadTable").Single();
                Assert.Equal((1201, 12012, 2, Saved("site-survey_WO-5001.pdf")), (row.SR_Document_Id, row.SR_Document_Version_ID, row.version, row.FilePath));
            }
        }

        /// <summary>
        /// Mapping type for rows of the download table read above.
        /// </summary>
        class Downloaded
        {
            public int SR_Document_Id { get; set; }
            public int SR_Document_Version_ID { get; set; }
            public int version { get; set; }
            public string FilePath { get; set; }
        }

        [Fact]
        public void ADownloadedDocumentOpensInsteadAndAnAnswerWithoutTheDocumentNotifiesTheFailure()
        {
            OpenWorkOrderDocuments();
            Choose("Row: DOC-1201", "Download");
            Run("answer Yes");

            // Downloading a document that is already recorded opens the saved file with its PDF
            // type instead of asking again, so there is still only one DownloadDocument request.
            Assert.Contains("Opened: " + Saved("site-survey_WO-5001.pdf") + " (application/pdf)", Choose("Row: DOC-1201", "Download"));
            Assert.Single(Requests("DownloadDocument"));

            Choose("Row: DOC-1202", "Download");
            // For DOC-1202 the answer holds no document, so the failure is notified and no second
            // record is written.
            Assert.Contains("Document not downloaded: install-photos.zip", Run("answer Yes"));
            using (var database = Database())
            {
                Assert.Equal(1, database.ExecuteScalar<int>("select count(*) from DocumentDwonloadTable"));
            }
        }

        [Fact]
        public void TheSavedNameCarriesTheWorkOrderRefMadeSafeAndSiteDocumentsNone()
        {
            try
            {
                // The ref WO#5001/A\1 contains #, / and \, and each becomes an underscore in the
                // saved name, giving WO_5001_A_1.
                EditData(d => d["answers"]["GARRALIAWorkOrders/GetAllWorkOrders"].AsArray()
                    .First(w => (string)w["PWO_ID"] == "5001")["WO_Ref"] = "WO#5001/A\\1");
                OpenWorkOrderTab("Document", "WO#5001/A\\1");
                Tap("Button: Work order documents");
                Choose("Row: DOC-1201", "Download");
                Run("answer Yes");
                Run("back");
                Tap("Button: Site documents");
                Choose("Row: DOC-1211", "Download");
                Run("answer Yes");

                Assert.True(File.Exists(Saved("site-survey_WO_5001_A_1.pdf")));
                // A site document is saved under its plain server name, with no ref added.
                Assert.True(File.Exists(Saved("site-survey.pdf")));

                // A server file name without an extension keeps its name.
                EditData(d => d["answers"]["GARRALIADocuments/DownloadDocument"]["file_name"] = "power-plan");
                // DOC-1212 is chosen from the site list that is still on screen, so no ref is
                // added here either.
                Choose("Row: DOC-1212", "Download");
                Assert.Contains("Document downloaded:", Run("answer Yes"));
                Assert.True(File.Exists(Saved("power-plan")));
            }
            finally
            {
                ResetData();
            }
        }
    }
}
