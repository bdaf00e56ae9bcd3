/*
 * Holds the name of one work order tab.
 */
using System;
using Xamarin.Forms;

namespace BelvaRo.MvvM.Models
{
    public class WorkOrderTabItem
    {
        public String TabName { get; set; }
    }
}
