using System;
using System.Linq;
using BelvaRo.DL.SQLite.Tables;
using Android.StandIn;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// The app's own jobs around the pages: the version check, connection errors and the "CRM"
    /// report, the menu, help, about and log out.
    /// </summary>
    public class AppTests
    {
        [Fact]
        public void ResumingWithAnotherServerVersionShowsTheIncompatiblePage()
        {
            SignIn();
            // With the untouched data the resume passes, so the later incompatible page can only
            // come from the edit below.
            Assert.DoesNotContain("cannot be used", Run("resume"));
            try
            {
                // The server reads data.json again when its write time changes, so the next
                // request already gets version 2.0.
                EditData(data => data["answers"]["GARRALIAVersions/GetCurrentVersion"]["Version"] = "2.0");

                string screen = Run("resume");
                Assert.Contains("This version of the app cannot be used here", screen);
                Assert.Contains("Label: 2.0", screen);
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void WithTheServerDownTheVersionFailureIsKeptOfflineAndRequestsShowTheConnectionError()
        {
            SignIn();
            // Nothing listens on loopback port 1, so every post fails. Start sets this variable
            // again for each test, so nothing needs restoring here.
            Environment.SetEnvironmentVariable("BELVARO_API_URL", "http://127.0.0.1:1/api/atlaspost/");

            Assert.Contains("Label: Not connected", Run("resume"));
            // The failed version check is stored in the Logger table rather than lost.
            Assert.NotEmpty(KeptFailures());
            string screen = Tap("Toolbar: Help");
            Assert.Contains("Title: Connection error", screen);
        }

        [Fact]
        public void AFailureReportedAsCrmIsLoggedOnlineOrKeptWhenTheServerRefusesIt()
        {
            Start();
            try
            {
                // Before sign-in too, where there is no user and so no token.
                EditData(data => data["answers"]["GARRALIAVersions/GetCurrentVersion"] = "not a version");
                Run("resume");
                Assert.Contains("exceptionMessage=", Assert.Single(Requests("AddMobileException")));
                // This must come before SignIn, whose resume would otherwise fail on the broken
                // version as well.
                ResetData();

                SignIn();
                // With both the keyed and the plain help answers removed, the server has nothing
                // to match and answers 404.
                EditData(data => data["answers"].AsObject().Remove("GARRALIAHelp/GetHelpPageInfo?NamePage=GARRALIASearchWorkOrder"));
                EditData(data => data["answers"].AsObject().Remove("GARRALIAHelp/GetHelpPageInfo"));
                Tap("Toolbar: Help");
                Assert.EndsWith("=> 404", Requests("callBackMethod=/GARRALIAHelp/GetHelpPageInfo").Single());
                Assert.Contains("exceptionMessage=", Requests("AddMobileException").Single());
                // The report was accepted online, so nothing is kept.
                Assert.Empty(KeptFailures());

                EditData(data => data["answers"]["Exceptions/AddMobileException"] = "failure");
                // Closes the help page so the next tap opens it again and repeats the failing
                // request.
                Run("back");
                Tap("Toolbar: Help");
                Assert.Single(KeptFailures());
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void EveryMenuEntryOpensItsPageAndLogOutSignsOut()
        {
            SignIn();
            foreach (var (entry, title) in new[] { ("John Doe", "ATLAS"), ("To-do list", "To-do list"), ("Project sites", "Project sites"),
                ("Country setting", "Country setting"), ("Work orders", "Work orders"), ("About", "About") })
            {
                // Each tap navigates away, so the menu is reopened before every entry.
                Run("menu");
                Assert.Contains("Title: " + title, Tap("Row: " + entry));
            }
            // About is the last entry, so the screen now shows the app version.
            Assert.Contains("Label: 1.0", Screen.Text);

            Run("menu");
            Assert.Contains("Title: Sign in", Tap("Row: Log out"));
            using (var database = Database())
            {
                Assert.Empty(database.Table<User>().ToList());
            }
        }

        [Fact]
        public void HelpShowsTheHelpOfThePageOnScreenAndOpensOnlyOnce()
        {
            SignIn();

            Assert.Contains("Search work orders", Tap("Toolbar: Help"));
            // A second tap opens no second page and makes no request, and one back returns to the
            // list.
            Tap("Toolbar: Help");
            Assert.Single(Requests("GetHelpPageInfo"));
            Assert.Contains("Title: Work orders", Run("back"));
        }
    }
}
