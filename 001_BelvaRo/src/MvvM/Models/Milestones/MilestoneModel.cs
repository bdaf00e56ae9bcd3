/*
 * Milestone rows for work orders, stored locally through SQLite and bound to views through
 * MvvmLight's ViewModelBase. Raw values arrive as ints, nullable dates or date strings, and
 * read-only or computed properties turn them into display text and visibility flags on each read.
 * Several computed properties raise change notifications from their setters, but their getters
 * recompute from other fields, so what a view sees depends on those source fields.
 * WorkOrderMilestoneModel groups the milestones for one work order id.
 */
using System;
using System.Collections.Generic;
using BelvaRo.DependencyServices.DeviceInfo;
using GalaSoft.MvvmLight;
using SQLite;

namespace BelvaRo.MvvM.Models.Milestones
{
    public class MilestoneModel : ViewModelBase
    {
        /// <summary>
        /// Local key that SQLite assigns on insert, separate from SR_WO_Milestone_ID.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SR_WO_Milestone_ID { get; set; }

        public int? SR_Milestone_ID { get; set; }

        public int? Order_In_page { get; set; }

        public int? PWO_ID { get; set; }

        public string WO_Ref { get; set; }

        public string Site_Name { get; set; }

        public string Site_Code { get; set; }

        public string SR_Task_Name { get; set; }

        public string Milestone_Code { get; set; }

        public string Milestone_Name { get; set; }

        public DateTime? Forecast_Date { get; set; }

        public DateTime? Initial_Planned_Date { get; set; }

        public int SR_Milestone_Status_ID { get; set; }

        public int SR_Subco_Status_ID { get; set; }

        public int SR_Milestone_Attribute_Id { get; set; }

        public int SR_WO_Task_ID { get; set; }

        public int SR_Task_ID { get; set; }

        public string SR_Milestone_Attribute_Name { get; set; }

        public string SR_Subco_Status_Name { get; set; }

        public string Comment { get; set; }

        string _Status;
        /// <summary>
        /// An empty or null status falls back to the localized MilestonesStatus_NA text.
        /// </summary>
        public string SR_Milestone_Status_Name
        {
            get
            {
                return string.IsNullOrEmpty(_Status) ? BelvaRo.Resx.AppResources.MilestonesStatus_NA : _Status;
            }
            set { _Status = value; }
        }

        public string Subco_Comment { get; set; }

        public string Is_Enable { get; set; }

        /// <summary>
        /// Only the exact string "1" enables; "true", " 1" and null do not.
        /// </summary>
        public bool IsEnable { get { return Is_Enable == "1"; } }

        /// <summary>
        /// Compares the displayed status name with "Active", so an empty status, which shows as the
        /// NA text, counts as not Active and shows the button when Is_Enable is "1".
        /// </summary>
        public bool VisibleClearButton { get { return SR_Milestone_Status_Name != "Active" && Is_Enable == "1"; } }

        /// <summary>
        /// The date strings below keep the raw value and convert it with
        /// DeviceInfo.ConvertToShortDate on each read, giving an empty string for null or empty
        /// input.
        /// </summary>
        string _Subco_Date;
        public string Subco_Date
        {
            get
            {
                return string.IsNullOrEmpty(_Subco_Date) ? "" : DeviceInfo.ConvertToShortDate(_Subco_Date);
            }
            set { _Subco_Date = value; }
        }

        string _Planned_Date;
        public string Planned_Date
        {
            get
            {
                return string.IsNullOrEmpty(_Planned_Date) ? "" : DeviceInfo.ConvertToShortDate(_Planned_Date);
            }
            set { _Planned_Date = value; }
        }

        string _Sent_Planned_date;
        public string Sent_Planned_date
        {
            get
            {
                return string.IsNullOrEmpty(_Sent_Planned_date) ? "" : DeviceInfo.ConvertToShortDate(_Sent_Planned_date);
            }
            set { _Sent_Planned_date = value; }
        }

        DateTime? _Maximum_Date;
        /// <summary>
        /// Every read returns DateTime.Now at the moment of reading, whatever was assigned.
        /// </summary>
        public DateTime? Maximum_Date
        {
            get
            {
                return DateTime.Now;
            }
            set { _Maximum_Date = value; }
        }

        string _Actual_Date;
        public string Actual_Date
        {
            get
            {
                return string.IsNullOrEmpty(_Actual_Date) ? "" : DeviceInfo.ConvertToShortDate(_Actual_Date);
            }
            set { _Actual_Date = value; }
        }

        public int Is_External { get; set; }

        public int Is_RFS { get; set; }

        /// <summary>
        /// Yes or No text derived from Is_RFS == 1 on every read; the setter notifies bindings, but
        /// a change to Is_RFS raises no notification of its own.
        /// </summary>
        public string Is_Milestone_RFS
        {
            set
            {
                _Is_Milestone_RFS = value;
                RaisePropertyChanged(() => Is_Milestone_RFS);
            }
            get
            {
                _Is_Milestone_RFS = Is_RFS == 1 ? BelvaRo.Resx.AppResources.Yes : BelvaRo.Resx.AppResources.No;
                return _Is_Milestone_RFS;
            }
        }
        string _Is_Milestone_RFS;

        bool _display_From_Subco;
        /// <summary>
        /// True only when Is_External is 1, recomputed on each read.
        /// </summary>
        public bool Display_From_Subco
        {
            set
            {
                _display_From_Subco = value;
                RaisePropertyChanged(() => Display_From_Subco);
            }
            get
            {
                _display_From_Subco = Is_External == 1 ? true : false;
                return _display_From_Subco;
            }
        }

        bool _display_Subco_Not_Ack;
        /// <summary>
        /// True only when Is_Subco_Ack is 0; 1 or any other value gives false.
        /// </summary>
        public bool Display_Subco_Not_Ack
        {
            set
            {
                _display_Subco_Not_Ack = value;
                RaisePropertyChanged(() => Display_Subco_Not_Ack);
            }
            get
            {
                _display_Subco_Not_Ack = Is_Subco_Ack == 0 ? true : false;
                return _display_Subco_Not_Ack;
            }
        }

        bool _WO_Ref_Visible;
        /// <summary>
        /// The one notifying property that returns what was set, so assigning it directly changes
        /// what bound views read.
        /// </summary>
        public bool WO_Ref_Visible
        {
            set
            {
                _WO_Ref_Visible = value;
                RaisePropertyChanged(() => WO_Ref_Visible);
            }
            get
            {
                return _WO_Ref_Visible;
            }
        }

        public int Predecessor_ID { get; set; }

        public int Is_Subco_Ack { get; set; }

        public int Is_WO_RFS { get; set; }

        public int Is_Closed_WO { get; set; }

        public int Enable { get; set; }

        public int Is_Confirmed { get; set; }

        public int Is_Rescheduled { get; set; }
    }

    /// <summary>
    /// Pairs a work order id, kept as text, with its milestones, while MilestoneModel.PWO_ID is a
    /// nullable int.
    /// </summary>
    public class WorkOrderMilestoneModel
    {
        public string PWO_ID { get; set; }

        public List<MilestoneModel> Milestones { get; set; }
    }
}
