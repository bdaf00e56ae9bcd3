namespace BelvaRo.MvvM.Views.SRM
{
    public partial class ComparePoPage : BasePage
    {
        public ComparePoPage(int pwoId)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
