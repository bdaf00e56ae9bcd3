/*
 * Binds a ViewMilestoneViewModel built from the milestone, the full milestone list and the project
 * services count. It keeps a reference so that the XAML's status picker event can reach the view
 * model's command.
 */
using BelvaRo.MvvM.Models.Milestones;
using BelvaRo.MvvM.ViewModels.Milestones;
using System;
using System.Collections.Generic;

namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class ViewMilestonePage : BasePage
    {
        readonly ViewMilestoneViewModel viewModel;

        public ViewMilestonePage(MilestoneModel milestone, List<MilestoneModel> allMilestones, int projectServicesCount)
        {
            InitializeComponent();
            viewModel = new ViewMilestoneViewModel(milestone, allMilestones, projectServicesCount);
            Bind(viewModel);
        }

        /// <summary>
        /// A status picked in the picker runs the view model's status command.
        /// </summary>
        void OnStatusChanged(object sender, EventArgs e)
        {
            // The viewModel field is still null while InitializeComponent runs, so a picker change
            // raised then is ignored rather than throwing.
            viewModel?.MilestoneStatus_SelectedIndexChanged.Execute(null);
        }
    }
}
