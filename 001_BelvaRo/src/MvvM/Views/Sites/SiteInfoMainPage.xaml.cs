/*
 * Lays out the page, then binds to it a SiteInfoViewModel for the work order's site.
 */
using System;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.ViewModels.Sites;

namespace BelvaRo.MvvM.Views.Sites
{
    public partial class SiteInfoMainPage : BasePage
    {
        public SiteInfoMainPage(WorkOrderModel workOrder)
        {
            InitializeComponent();
            // Convert.ToInt32 turns Site_ID into the int that the view model takes, and a null
            // Site_ID becomes 0.
            Bind(new SiteInfoViewModel(Convert.ToInt32(workOrder.Site_ID)));
        }
    }
}
