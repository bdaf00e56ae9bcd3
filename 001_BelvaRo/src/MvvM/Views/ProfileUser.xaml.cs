/*
 * Binds a new ProfileUserViewModel; the page takes no arguments and adds the footer.
 */
using BelvaRo.MvvM.ViewModels;

namespace BelvaRo.MvvM.Views
{
    public partial class ProfileUser : BasePage
    {
        public ProfileUser()
        {
            InitializeComponent();
            Bind(new ProfileUserViewModel());
        }
    }
}
