/*
 * Binds an EditContingencyViewModel for the contingency passed in; BasePage adds the footer and
 * lifecycle forwarding.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.Contingency;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class EditContingency : BasePage
    {
        public EditContingency(ContingencyModel contingency)
        {
            InitializeComponent();
            Bind(new EditContingencyViewModel(contingency));
        }
    }
}
