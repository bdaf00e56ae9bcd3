/*
 * Holds one project-site milestone for editing, with each date kept both as a string and as a
 * bindable DateTime? view. The string properties are the stored form. Each *_DT setter writes its
 * string in AppConfiguration.ServerDateFormat, and each *_DT getter rebuilds its value from that
 * string through DeviceInfo.ConvertToShortDateTime rather than returning its own field. Setting
 * Milestone_Status also copies the chosen entry's ID into SR_Milestone_Status_ID, keeping the
 * picker object and the plain ID in step. Change notifications come from the MvvmLight
 * ViewModelBase base class.
 */
using BelvaRo.Configuration;
using BelvaRo.DependencyServices.DeviceInfo;
using GalaSoft.MvvmLight;
using System;

namespace BelvaRo.MvvM.Models.ProjectSite
{
    public class ProjectSiteMilesoneModel : ViewModelBase
    {
        public int SR_Project_Site_Task_Milestone_ID { get; set; }
        private string _Forecast_Date;
        /// <summary>
        /// The getter returns "" for null or empty, so callers never get null; any other text is
        /// returned unchanged, as stored.
        /// </summary>
        public string Forecast_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Forecast_Date))
                {
                    return "";
                }
                else
                {
                    return _Forecast_Date;
                }
            }
            set { _Forecast_Date = value; }
        }
        private string _Planned_Date;
        public string Planned_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Planned_Date))
                {
                    return "";
                }
                else
                {
                    return _Planned_Date;
                }
            }
            set { _Planned_Date = value; }
        }
        private string _Initial_Planned_date;
        /// <summary>
        /// Unlike the other date strings in this class, a non-empty value here is returned through
        /// DeviceInfo.ConvertToShortDate rather than as stored, and no DateTime? property writes
        /// it.
        /// </summary>
        public string Initial_Planned_date
        {
            get
            {
                if (string.IsNullOrEmpty(_Initial_Planned_date))
                {
                    return "";
                }
                else
                {
                    return DeviceInfo.ConvertToShortDate(_Initial_Planned_date);
                }
            }
            set { _Initial_Planned_date = value; }
        }
        private string _Actual_Date;
        public string Actual_Date
        {
            get
            {
                if (string.IsNullOrEmpty(_Actual_Date))
                {
                    return "";
                }
                else
                {
                    return _Actual_Date;
                }
            }
            set { _Actual_Date = value; }
        }

        /// <summary>
        /// The setter writes this field, but the getter does not read it; the getter works from
        /// Actual_Date instead.
        /// </summary>
        public DateTime? _Actual_Date_DT;
        public DateTime? Actual_Date_DT
        {
            // Setting null leaves Actual_Date null, which its getter reports as "", so reading
            // Actual_Date_DT back gives null. Only Actual_Date_DT is announced as changed;
            // Actual_Date is updated without a notification of its own.
            set
            {
                _Actual_Date_DT = value;
                Actual_Date = _Actual_Date_DT?.ToString(AppConfiguration.ServerDateFormat);
                RaisePropertyChanged(() => Actual_Date_DT);
            }
            // The value round-trips through the string: a value set here comes back as
            // DeviceInfo.ConvertToShortDateTime of its ServerDateFormat text, so any part that
            // this format drops is not returned.
            get
            {
                if (string.IsNullOrEmpty(Actual_Date))
                {
                    return new DateTime?();
                }
                else
                {
                    return DeviceInfo.ConvertToShortDateTime(Actual_Date);
                }
            }
        }
        public DateTime? _Old_Actual_Date_DT;
        public DateTime? _Planned_Date_DT;
        /// <summary>
        /// Uses the same string-backed pattern as Actual_Date_DT, over Planned_Date.
        /// </summary>
        public DateTime? Planned_Date_DT
        {
            set
            {
                _Planned_Date_DT = value;
                Planned_Date = _Planned_Date_DT?.ToString(AppConfiguration.ServerDateFormat);
                RaisePropertyChanged(() => Planned_Date_DT);
            }
            get
            {
                if (string.IsNullOrEmpty(Planned_Date))
                {
                    return new DateTime?();
                }
                else
                {
                    return DeviceInfo.ConvertToShortDateTime(Planned_Date);
                }
            }
        }
        public DateTime? _Old_Planned_Date_DT;
        public DateTime? _Forecast_Date_DT;
        /// <summary>
        /// Uses the same string-backed pattern again, over Forecast_Date.
        /// </summary>
        public DateTime? Forecast_Date_DT
        {
            set
            {
                _Forecast_Date_DT = value;
                Forecast_Date = _Forecast_Date_DT?.ToString(AppConfiguration.ServerDateFormat);
                RaisePropertyChanged(() => Forecast_Date_DT);
            }
            get
            {
                if (string.IsNullOrEmpty(Forecast_Date))
                {
                    return new DateTime?();
                }
                else
                {
                    return DeviceInfo.ConvertToShortDateTime(Forecast_Date);
                }
            }
        }
        public DateTime? _Old_Forecast_Date_DT;
        public PickerDictionary _Milestone_Status;
        public PickerDictionary Milestone_Status
        {
            // The value must not be null, because value.ID is read before anything is announced.
            // SR_Milestone_Status_ID then reports the copied ID.
            set
            {
                _Milestone_Status = value;
                SR_Milestone_Status_ID = value.ID;
                RaisePropertyChanged(() => Milestone_Status);
            }
            get
            {
                return _Milestone_Status;
            }
        }
        
        public PickerDictionary _Old_Milestone_Status;
        /// <summary>
        /// This is a plain property. Setting it directly does not change Milestone_Status, so the
        /// two can differ when only the ID is assigned.
        /// </summary>
        public int SR_Milestone_Status_ID { get; set; }
        public string SR_Milestone_ID { get; set; }
        public string Linked_Milestone_ID { get; set; }
        public bool Is_Rescheduled { get; set; }
        public bool Is_External { get; set; }
        public string MilestoneType { get; set; }
        public int IsMandatoryMSb { get; set; }
        public int projectIsMandatory { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
