/*
 * Describes one change in a milestone's hold history and turns its raw fields into display text.
 * Reason_Type drives both the localized label and whether Old_Value and New_Value are treated as
 * dates. Change_Date is converted whenever it holds something non-empty, while Change_Time is
 * returned as stored. MilestoneHoldRootModel wraps the list of these entries.
 */
using BelvaRo.DependencyServices.DeviceInfo;
using BelvaRo.Resx;
using System.Collections.Generic;

namespace BelvaRo.MvvM.Models
{
    public class MilestoneHoldModel
    {
        public string Reason_Type { get; set; }
        public string Reason_Type_Display
        {
            get
            {
                // Reason_Code "All" wins over any Reason_Type; the other checks are case-sensitive
                // substring tests made in order, so a type containing both Canceled and Planned
                // Date maps to the cancelled label, and a type matching none gives "".
                if (this.Reason_Code == "All")
                {
                    return AppResources.ReasonType_All;
                }

                if (Reason_Type.Contains("Canceled"))
                {
                    return AppResources.ReasonType_HoldCancelled;
                }

                if (Reason_Type.Contains("Planned Date"))
                {
                    return AppResources.ReasonType_ChangePlannedDate;
                }

                if (Reason_Type.Contains("Actual Date"))
                {
                    return AppResources.ReasonType_DelayActualDate;
                }
                return "";
            }
        }
        public string Reason_Code { get; set; }
        private string _Change_Date;
        public string Change_Date
        {
            get
            {
                if (( string.IsNullOrEmpty(_Change_Date)))
                {
                    return "";
                }
                return DeviceInfo.ConvertToShortDate(_Change_Date);
            }
            set
            {
                _Change_Date = value;
            }
        }
        public string Change_Time { get; set; }
        private string _Old_Value;
        public string Old_Value
        {
            get
            {
                if (( string.IsNullOrEmpty(_Old_Value)))
                {
                    return "";
                }
                // The date test is broader than the label checks: any type containing Actual or
                // Planned, such as "Change Planned Date", converts the value, while other types,
                // such as a cancellation, return the stored text as it is.
                if (Reason_Type.Contains("Actual") || Reason_Type.Contains("Planned"))
                {
                    return DeviceInfo.ConvertToShortDate(_Old_Value);
                }
                return _Old_Value;
            }
            set
            {
                _Old_Value = value;
            }
        }
        private string _New_Value;
        public string New_Value
        {
            get
            {
                if (( string.IsNullOrEmpty(_New_Value)))
                {
                    return "";
                }
                if (Reason_Type.Contains("Actual") || Reason_Type.Contains("Planned"))
                {
                    return DeviceInfo.ConvertToShortDate(_New_Value);
                }
                return _New_Value;
            }
            set
            {
                _New_Value = value;
            }
        }
    }

    public class MilestoneHoldRootModel
    {
        public List<MilestoneHoldModel> MilestonesHold { get; set; }
    }
}
