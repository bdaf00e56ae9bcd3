/*
 * Binds the shared Login view model from App.Locator, so every LoginPage reuses one instance.
 */
namespace BelvaRo.MvvM.Views
{
    public partial class LoginPage : BasePage
    {
        public LoginPage()
        {
            InitializeComponent();
            Bind(App.Locator.Login);
        }
    }
}
