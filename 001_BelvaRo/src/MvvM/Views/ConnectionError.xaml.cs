/*
 * Shows the connection-error content with no view model; Bind(null) only adds the footer.
 */
namespace BelvaRo.MvvM.Views
{
    public partial class ConnectionError : BasePage
    {
        public ConnectionError()
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
