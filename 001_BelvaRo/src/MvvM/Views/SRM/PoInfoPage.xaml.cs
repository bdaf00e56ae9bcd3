namespace BelvaRo.MvvM.Views.SRM
{
    public partial class PoInfoPage : BasePage
    {
        public PoInfoPage(int pwoId)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
