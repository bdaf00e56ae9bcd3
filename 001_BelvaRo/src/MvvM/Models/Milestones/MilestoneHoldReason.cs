/*
 * Holds one milestone hold-reason change: the reason type and code, the date as text with a
 * separate TimeSpan time, and the old and new values.
 */
using System;

namespace BelvaRo.MvvM.Models.Milestones
{
    public class MilestoneHoldReason
    {
        public string Reason_Type { get; set; }
        public string Reason_Code { get; set; }
        public string Change_Date { get; set; }
        public System.TimeSpan Change_Time { get; set; }
        public string Old_Value { get; set; }
        public string New_Value { get; set; }
    }
}
