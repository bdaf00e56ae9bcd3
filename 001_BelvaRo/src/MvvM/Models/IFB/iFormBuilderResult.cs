/*
 * Shape of one form-builder transaction row for a work order, using Json.NET attributes. Flags
 * arrive as ints, and two of them get bool views that are left out of JSON.
 */
using Newtonsoft.Json;

namespace BelvaRo.MvvM.Models.IFB
{
    public class iFormBuilderResult
    {
        public int IFB_Transactions_ID { get; set; }
        public int IFB_Pages_ID { get; set; }
        public int page_id { get; set; }
        public long PWO_ID { get; set; }
        public long CountryId { get; set; }
        public int Project_Services_ID { get; set; }
        public int Service_ID { get; set; }
        public int FK_IFB_Status_ID { get; set; }
        public string PWO_Ref { get; set; }
        public string Parent_PWO_Ref { get; set; }
        public string Project_Services_Ref { get; set; }
        public string field_value { get; set; }
        public string Reject_Reason { get; set; }
        public string IFB_Status_Name { get; set; }
        public string user_name { get; set; }
        public string Language_Name { get; set; }
        public string Service_Code { get; set; }
        public string Service_Name { get; set; }
        public int IsEnabled { get; set; }
        public string WO_Type { get; set; }
        /// <summary>
        /// Keeps the raw JSON text as a plain string next to the typed fields.
        /// </summary>
        public string json { get; set; }
        public int CanView { get; set; }
        public int CanCancel { get; set; }
        public string Page_Name { get; set; }

        public string ExceptionMessage { get; set; }

        /// <summary>
        /// True only when IsEnabled is exactly 1, so 0, 2 or -1 all give false; JsonIgnore keeps
        /// this view out of the serialized output.
        /// </summary>
        [JsonIgnore]
        public bool boolIsEnabled { get { return IsEnabled == 1; } }
        /// <summary>
        /// Follows the same rule for CanView; CanCancel has no bool counterpart.
        /// </summary>
        [JsonIgnore]
        public bool boolCanView { get { return CanView == 1; } }
    }
}
