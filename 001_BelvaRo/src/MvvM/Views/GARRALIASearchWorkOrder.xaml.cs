namespace BelvaRo.MvvM.Views
{
    public partial class GARRALIASearchWorkOrder : BasePage
    {
        public GARRALIASearchWorkOrder()
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
