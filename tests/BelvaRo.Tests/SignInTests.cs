using System;
using System.Linq;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.Droid.DependencyService.Global;
using Xunit;
using static BelvaRo.Tests.AppUnderTest;

namespace BelvaRo.Tests
{
    /// <summary>
    /// Sign-in, remembered sign-in and the token it rests on, through the login page and the web API
    /// stand-in.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public void AWrongPasswordShowsTheServersMessageAndKeepsTheLoginPage()
        {
            // The server's refusal text is shown, and the login page stays.
            string screen = SignIn(password: "wrong");

            Assert.Contains("Alert: ATLAS: Invalid CSL or password.", screen);
            Assert.Contains("Title: Sign in", screen);
        }

        [Fact]
        public void SigningInStoresTheUserAndRegistersPushThenRequestsCarryTheToken()
        {
            Assert.Contains("Title: Work orders", SignIn(rememberMe: true));

            User user;
            using (var database = Database())
            {
                // Exactly one user row is stored after sign-in.
                user = database.Table<User>().Single();
            }
            Assert.Equal(101, user.UID);
            Assert.True(user.RememberMe);
            // The password is not stored as typed, but it decrypts back to it.
            Assert.NotEqual("Passw0rd!", user.Password);
            Assert.Equal("Passw0rd!", new GlobalMethods_Android().Decript(user.Password));
            // Push registration sends user 101 and gets a 200 answer.
            Assert.Contains("id=101&notificationToken=", Requests("UpdatePushNotificationServiceToken").Single());
            Assert.EndsWith("token=yes => 200", Requests("UpdatePushNotificationServiceToken").Single());
        }

        [Fact]
        public void ARememberedUserSignsInSilentlyAndARefusedOneGetsTheLoginPage()
        {
            SignIn(rememberMe: true);

            // Restarting on the same device with a remembered user skips the login page and its
            // loading indicator, and asks for one new token.
            string screen = Start(newDevice: false);
            Assert.Contains("Title: Work orders", screen);
            Assert.DoesNotContain("Loading:", screen);
            Assert.Single(Requests("GenerateToken"));

            try
            {
                EditData(data => data["users"].AsArray().RemoveAt(0));
                Assert.Contains("Title: Sign in", Start(newDevice: false));
            }
            finally
            {
                ResetData();
            }
        }

        [Fact]
        public void ATokenOlderThanTwentyMinutesIsRenewedBeforeTheNextRequest()
        {
            SignIn();
            // Ages the stored token by moving its saved time back, makes a request by opening
            // Help, and returns the token stored afterwards.
            string TokenAfterARequestWithATokenAged(int minutes)
            {
                using (var database = Database())
                {
                    var user = database.Table<User>().Single();
                    user.Saved_Time = DateTime.Now.AddMinutes(-minutes);
                    database.Update(user);
                }
                Tap("Toolbar: Help");
                Run("back");
                using (var database = Database())
                {
                    return database.Table<User>().Single().Token;
                }
            }

            string token = TokenAfterARequestWithATokenAged(0);
            Assert.Equal(token, TokenAfterARequestWithATokenAged(19));
            // At 19 minutes the token is kept and at 21 it is replaced, so sign-in and the one
            // renewal make two token requests.
            Assert.NotEqual(token, TokenAfterARequestWithATokenAged(21));
            Assert.Equal(2, Requests("GenerateToken").Length);
        }

        [Fact]
        public void AnUnreachableServerWithNoFallbackAddressShowsTheAppsOwnMessage()
        {
            Start();
            // Port 1 on the loopback address refuses the connection, so the app shows its own
            // message.
            Environment.SetEnvironmentVariable("BELVARO_API_URL", "http://127.0.0.1:1/api/atlaspost/");
            Type("Entry (CSL)", "jdoe");
            Type("Entry (Password)", "Passw0rd!");

            string screen = Tap("Button: Sign in");

            Assert.Contains("Alert: ATLAS: Could not connect to the ATLAS server.", screen);
            Assert.Contains("Title: Sign in", screen);
        }

        [Fact]
        public void ATokenTheServerDidNotIssueSendsTheUserBackToTheLoginPage()
        {
            SignIn();
            using (var database = Database())
            {
                var user = database.Table<User>().Single();
                // The server answers a token it never issued with 401, which sends the user back
                // to sign in.
                user.Token = "not-issued";
                database.Update(user);
            }

            string screen = Tap("Toolbar: Help");

            Assert.EndsWith("=> 401", Requests("GetHelpPageInfo").Single());
            Assert.Contains("Title: Sign in", screen);
        }
    }
}
