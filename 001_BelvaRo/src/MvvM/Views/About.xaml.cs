/*
 * Shows the About content with no view model; Bind(null) only adds the footer.
 */
namespace BelvaRo.MvvM.Views
{
    public partial class About : BasePage
    {
        public About()
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
