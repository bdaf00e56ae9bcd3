/*
 * Drives the Android head through the AppUnderTest helpers. A first start shows sign-in and
 * creates the database file. A remembered sign-in survives a restart with newDevice: false, unless
 * ProfileSetting.Version is set back to 0, which makes the next start empty User and
 * ProfileSetting. Further tests cover the SDK gate, the Encrypt/Decript round trip, push
 * notifications and the "DropTables" push.
 */
using System.IO;
using System.Linq;
using Android.StandIn;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.Droid.DependencyService.Global;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// The Android head on the device stand-in: the start, the app's database file, the stored
    /// password's encryption and push messages.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void WithoutAStoredUserTheLoginPageShows()
        {
            Assert.Contains("Title: Sign in", Start());
            Assert.True(File.Exists(DatabaseFile));
        }

        [Fact]
        public void ARememberedUserStartsOnTheMenuShellFromTheSameDatabase()
        {
            SignIn(rememberMe: true);

            // newDevice: false restarts on the same database, so the user remembered by SignIn is
            // still stored.
            string screen = Start(newDevice: false);

            Assert.Contains("Title: Work orders", screen);
            Assert.DoesNotContain("Title: Sign in", screen);

            // Settings of an older database (Version 0) take the stored user with them.
            using (var database = Database())
            {
                database.Execute("update ProfileSetting set Version = 0");
            }
            Assert.Contains("Title: Sign in", Start(newDevice: false));
            using (var database = Database())
            {
                Assert.Empty(database.Table<User>().ToList());
                Assert.Empty(database.Table<ProfileSetting>().ToList());
            }
        }

        [Fact]
        public void ADeviceBelowJellyBeanOnlyGetsTheIncompatiblePage()
        {
            // SDK 15 is one level below Jelly Bean's API 16.
            Assert.Contains("This version of the app cannot be used here", Start(sdkInt: 15));
        }

        [Fact]
        public void ThePasswordIsStoredEncryptedAndDecryptsBack()
        {
            Start();
            var global = new GlobalMethods_Android();

            string encrypted = global.Encrypt("Passw0rd!");

            Assert.NotEqual("Passw0rd!", encrypted);
            Assert.Equal("Passw0rd!", global.Decript(encrypted));
        }

        [Fact]
        public void APushMessageBecomesANotification()
        {
            Start();

            Assert.Contains("ATLAS: hello", Run("push hello"));
        }

        [Fact]
        public void DropTablesEmptiesTheOfflineTablesAndEndsTheApp()
        {
            SignIn(rememberMe: true);

            Run("push DropTables");

            Assert.True(Screen.Ended);
            using (var database = Database())
            {
                // The sqlite-net GetTableInfo call lists no columns for a table that no longer
                // exists, so an empty result means the User table was dropped, not only emptied.
                Assert.Empty(database.GetTableInfo(nameof(User)));
            }
            Assert.Contains("Title: Sign in", Start(newDevice: false));
        }
    }
}
