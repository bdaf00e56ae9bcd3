using BelvaRo.MvvM.Models.Milestones;
using System.Collections.Generic;

namespace BelvaRo.MvvM.Views.Milestones
{
    public partial class ViewMilestonePage : BasePage
    {
        public ViewMilestonePage(MilestoneModel milestone, List<MilestoneModel> allMilestones, int projectServicesCount)
        {
            InitializeComponent();
            Bind(null);
        }
    }
}
