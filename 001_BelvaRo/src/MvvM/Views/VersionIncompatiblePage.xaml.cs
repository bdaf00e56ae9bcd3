using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views
{
    /// <summary>
    /// Shows the server's current version, message and download link; on a device too old for the
    /// app there is no version answer and only the fixed text shows.
    /// </summary>
    public partial class VersionIncompatiblePage : BasePage
    {
        public VersionIncompatiblePage(CurrentVersionResult currentVersion)
        {
            InitializeComponent();
            BindingContext = currentVersion;
            Bind(null);
        }
    }
}
