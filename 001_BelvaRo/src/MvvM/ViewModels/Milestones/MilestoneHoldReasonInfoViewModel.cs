/*
 * Wraps one milestone hold model for display, raising a property-changed notification each time
 * the model is replaced.
 */
using System.Xml.Serialization;

using BelvaRo.Base;
using BelvaRo.MvvM.Models;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace BelvaRo.MvvM.ViewModels.Milestones
{
    public class MilestoneHoldReasonInfoViewModel : BaseViewModel
    {
        MilestoneHoldModel _HoldReason;

        public MilestoneHoldModel HoldReason
        {
            set
            {
                _HoldReason = value;
                // This fires on every assignment, even when the same instance is assigned again,
                // because the setter does not compare the old and new values.
                RaisePropertyChanged(() => HoldReason);
            }
            get
            {
                return _HoldReason;
            }
        }

        public MilestoneHoldReasonInfoViewModel(MilestoneHoldModel HoldReason)
        {
            // Assigning through the property rather than the field also raises the notification
            // during construction.
            this.HoldReason = HoldReason;
        }
    }
}
