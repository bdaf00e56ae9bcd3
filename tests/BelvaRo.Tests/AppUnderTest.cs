using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Android.StandIn;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.WebApi;
using Microsoft.AspNetCore.Builder;
using SQLite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelvaRo.Tests
{
    /// <summary>
    /// The app as a user runs it: the web API stand-in on a free loopback port, answering from its
    /// own copy of data.json, and the app started on a new stand-in device, driven through the
    /// console screen's commands.
    /// </summary>
    public static class AppUnderTest
    {
        static WebApplication server;
        static readonly string original = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"));

        /// <summary>The copy of data.json that the server answers from.</summary>
        public static string DataFile { get; } = Path.Combine(Directory.CreateTempSubdirectory("belvaro-data").FullName, "data.json");

        /// <summary>The app's database file on the stand-in device.</summary>
        public static string DatabaseFile => Path.Combine(StandInDevice.FilesDir, "BelvaRo.db3");

        public static SQLiteConnection Database() => new SQLiteConnection(DatabaseFile);

        /// <summary>The failures the app has kept offline in its Logger table.</summary>
        public static Logger[] KeptFailures()
        {
            using (var database = Database())
            {
                return database.Table<Logger>().ToArray();
            }
        }

        /// <summary>The API address the app posts to.</summary>
        public static string ApiUrl { get; private set; }

        /// <summary>Starts the app; a new device unless the last one is to be used again.</summary>
        public static string Start(bool newDevice = true, int sdkInt = 28)
        {
            if (server == null)
            {
                File.WriteAllText(DataFile, original);
                server = StandInServer.Start("http://127.0.0.1:0", DataFile);
                ApiUrl = server.Urls.First() + "/api/atlaspost/";
            }
            Environment.SetEnvironmentVariable("BELVARO_API_URL", ApiUrl);
            if (newDevice)
            {
                StandInDevice.Folder = Directory.CreateTempSubdirectory("belvaro-device").FullName;
            }
            StandInDevice.SdkInt = sdkInt;
            lock (StandInServer.Log)
            {
                StandInServer.Log.Clear();
            }
            return Screen.Start(typeof(BelvaRo.Droid.MainActivity));
        }

        /// <summary>Starts the app on a new device and signs in through the login page.</summary>
        public static string SignIn(string csl = "jdoe", string password = "Passw0rd!", bool rememberMe = false)
        {
            Start();
            Type("Entry (CSL)", csl);
            Type("Entry (Password)", password);
            if (rememberMe)
            {
                Tap("Switch");
            }
            return Tap("Button: Sign in");
        }

        /// <summary>Signs in, searches the work orders with no filter and opens one's home.</summary>
        public static string OpenWorkOrder(string woRef)
        {
            SignIn();
            Tap("Button: Search");
            return Tap("Row: " + woRef);
        }

        /// <summary>Opens a tab of a work order's home.</summary>
        public static string OpenWorkOrderTab(string tab, string woRef = "WO-5001")
        {
            OpenWorkOrder(woRef);
            return Tap("Row: " + tab);
        }

        public static string Run(string command)
        {
            return Screen.Run(command);
        }

        /// <summary>Taps the first line that holds the text.</summary>
        public static string Tap(string text)
        {
            return Screen.Run("tap " + Line(text));
        }

        public static string Type(string text, string value)
        {
            return Screen.Run("type " + Line(text) + " " + value);
        }

        public static string Pick(string text, int index)
        {
            return Screen.Run("pick " + Line(text) + " " + index);
        }

        public static int Line(string text)
        {
            int line = Screen.Find(text);
            Assert.True(line > 0, "No line holds \"" + text + "\" on the screen:\n" + Screen.Text);
            return line;
        }

        /// <summary>The server's log lines of the requests whose line holds the text.</summary>
        public static string[] Requests(string text)
        {
            lock (StandInServer.Log)
            {
                return StandInServer.Log.Where(l => l.Contains(text, StringComparison.OrdinalIgnoreCase)).ToArray();
            }
        }

        /// <summary>Changes the server's data; ResetData puts it back.</summary>
        public static void EditData(Action<JsonObject> edit)
        {
            var data = JsonNode.Parse(File.ReadAllText(DataFile)).AsObject();
            edit(data);
            File.WriteAllText(DataFile, data.ToJsonString());
        }

        public static void ResetData()
        {
            File.WriteAllText(DataFile, original);
        }
    }
}
