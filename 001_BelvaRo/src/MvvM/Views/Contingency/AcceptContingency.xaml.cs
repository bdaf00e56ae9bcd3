/*
 * Binds an AccContingencyViewModel for the given contingency and keeps a reference to it. The
 * XAML's responsibility-changed handler uses that reference to run the view model's
 * PickerSelectedIndexChanged command, passing no parameter.
 */
using System;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.Contingency;

namespace BelvaRo.MvvM.Views.Contingency
{
    public partial class AcceptContingency : BasePage
    {
        readonly AccContingencyViewModel viewModel;

        public AcceptContingency(ContingencyModel contingency)
        {
            InitializeComponent();
            viewModel = new AccContingencyViewModel(contingency);
            Bind(viewModel);
        }

        void OnResponsibilityChanged(object sender, EventArgs e)
        {
            viewModel.PickerSelectedIndexChanged.Execute(null);
        }
    }
}
