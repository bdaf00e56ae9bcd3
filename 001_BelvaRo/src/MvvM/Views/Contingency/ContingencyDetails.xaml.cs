/*
 * Binds a ContingencyDetailsViewModel for the contingency passed in, so the page shows that one
 * contingency.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.Contingency;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class ContingencyDetails : BasePage
    {
        public ContingencyDetails(ContingencyModel contingency)
        {
            InitializeComponent();
            Bind(new ContingencyDetailsViewModel(contingency));
        }
    }
}
