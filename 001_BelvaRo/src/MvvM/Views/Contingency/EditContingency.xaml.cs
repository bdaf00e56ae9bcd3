using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class EditContingency : BasePage
    {
        public EditContingency(ContingencyModel contingency)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
