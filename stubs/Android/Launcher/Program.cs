// Stand-in for the device's launcher: the program's entry point, compiled into the app. It starts
// the activity marked [Activity(MainLauncher = true)] and runs the console screen until "quit" or
// the end of standard input.
internal static class Launcher
{
    private static int Main()
    {
        return Android.StandIn.Screen.RunConsole(typeof(Launcher).Assembly);
    }
}
