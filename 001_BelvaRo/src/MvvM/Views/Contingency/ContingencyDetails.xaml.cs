using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class ContingencyDetails : BasePage
    {
        public ContingencyDetails(ContingencyModel contingency)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
