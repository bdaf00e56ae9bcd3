using BelvaRo.MvvM.ViewModels;

namespace BelvaRo.MvvM.Views
{
    public partial class ToDoListPage : BasePage
    {
        public ToDoListPage()
        {
            InitializeComponent();
            // Binds a new view model for the to-do list.
            Bind(new ToDoListViewModel());
        }
    }
}
