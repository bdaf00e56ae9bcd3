using BelvaRo.MvvM.Models;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class AcceptContingency : BasePage
    {
        public AcceptContingency(ContingencyModel contingency)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
