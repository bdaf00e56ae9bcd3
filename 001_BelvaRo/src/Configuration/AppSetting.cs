namespace BelvaRo.Configuration
{
    /// <summary>
    /// Help follows the page on screen: each page names itself in HelpPageName as it appears, and
    /// the help page also writes its own name into OldHelpPageName, so Help does nothing while
    /// help is on screen.
    /// </summary>
    public static class AppSetting
    {
        public static string HelpPageName { get; set; }
        public static string OldHelpPageName { get; set; }
    }
}
