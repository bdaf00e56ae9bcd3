/*
 * Defines the contingency records and the small types around them: ContingencyModel is a locally
 * stored row keyed by the server's string id, WOContingenciesRoot groups such rows under one
 * PWO_ID, and AcceptContingencyModel carries the fields that accepting a contingency needs. The
 * picker-style types override ToString so each shows one readable name, cut to 30 characters where
 * names may be long. Dates are kept raw in backing fields and converted only when read, and the
 * status label is looked up by translation key rather than stored.
 */
using BelvaRo.DependencyServices.DeviceInfo;
using BelvaRo.Helpers;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelvaRo.MvvM.Models
{
    public class ContingencyModel
    {
        /// <summary>
        /// The server's id is the key; being a string, it is not auto-incremented.
        /// </summary>
        [PrimaryKey]

        public string SR_WO_Contingency_SERVICE_ID { get; set; }
        public string Master_Missions_ID { get; set; }
        public string PWO_ID { get; set; }
        public string PWO_REF { get; set; }

        private string _Failure_DATE;
        /// <summary>
        /// Reading gives "" for a null or empty value, otherwise the result of
        /// DeviceInfo.ConvertToShortDate; writing stores the value unchanged, so reading a value
        /// and setting it back stores the converted form, not the raw one.
        /// </summary>
        public string Failure_DATE
        {
            get
            {
                if (( string.IsNullOrEmpty(_Failure_DATE)))
                {
                    return "";
                }
                return DeviceInfo.ConvertToShortDate(_Failure_DATE);
            }
            set
            {
                _Failure_DATE = value;
            }
        }
        public string SR_Failure_TYPES_NAME { get; set; }
        public string PROJECT_SERVICES_REF { get; set; }
        public string SERVICE_NAME { get; set; }
        public string SERVICE_SLIP_NAME { get; set; }
        public string Contingency_SERVICE { get; set; }
        public string QTY { get; set; }
        public string SUBCO_COMMENT { get; set; }
        private string _Receipt_DATE;
        public string Receipt_DATE
        {
            get
            {
                if (( string.IsNullOrEmpty(_Receipt_DATE)))
                {
                    return "";
                }
                return DeviceInfo.ConvertToShortDate(_Receipt_DATE);
            }
            set
            {
                _Receipt_DATE = value;
            }
        }
        private string _WO_Contingency_STATUS_NAME;
        public string WO_Contingency_STATUS_NAME
        {
            get
            {
                return _WO_Contingency_STATUS_NAME;
            }
            set
            {
                _WO_Contingency_STATUS_NAME = value;
            }
        }

        /// <summary>
        /// Builds the resource key by prefix: a status name of Accepted looks up
        /// ContingencyStatus_Accepted, and a null name looks up just ContingencyStatus_.
        /// </summary>
        public string Status_Display
        {
            get
            {
                return TranslationHelper.Translate("ContingencyStatus_" + _WO_Contingency_STATUS_NAME);
            }
        }

        public string ALU_COMMENT { get; set; }
        public string WO_Contingency_STATUS_ID { get; set; }
        public string CREATOR_EMAIL { get; set; }
        public string ContingencyServicesRank { get; set; }
        public string ISWOBLOCKED { get; set; }
        public string Contingency_SERVICE_ID { get; set; }
        public Color Color_Contingency_STATUS { get; set; }
    }

    /// <summary>
    /// Groups the contingencies of one work order, given by PWO_ID, into a single list.
    /// </summary>
    public class WOContingenciesRoot
    {
        public string PWO_ID { get; set; }
        public List<ContingencyModel> Contingencies { get; set; }
    }

    public class GetServiceContingency
    {
        public int Service_ID { get; set; }
        public string Service_Name { get; set; }
        public string Service_Code { get; set; }

        public override string ToString()
        {
            // Names longer than 30 characters are cut to their first 30 plus "...", so a
            // 42-character name shows as 33 characters; names of 30 or fewer show whole.
            if (Service_Name.Length > 30)
            {
                Service_Name = Service_Name.Substring(0, 30) + "...";
            }
            return Service_Name;
        }
    }

    public class ContingencyResponsibility
    {
        public string Contingency_Responsibility_ID { get; set; }
        public string Contingency_Responsibility_NAME { get; set; }

        public override string ToString()
        {
            // Uses the same 30-character cut as GetServiceContingency.
            if (Contingency_Responsibility_NAME.Length > 30)
            {
                Contingency_Responsibility_NAME = Contingency_Responsibility_NAME.Substring(0, 30) + "...";
            }
            return Contingency_Responsibility_NAME;
        }
    }

    public class AcceptContingencyModel
    {
        public string SR_WO_Contingency_SERVICE_ID { get; set; }
        public string Contingency_SERVICE_ID { get; set; }
        public string NokiaComment { get; set; }
        public string Contingency_Responsibility_ID { get; set; }
        public string ContingencyResponsibility { get; set; }
        public string UserId { get; set; }
        public string woID { get; set; }
        public string Master_Missions_ID { get; set; }
    }

    public class ServicesRef
    {
        public string Service_Ref { get; set; }

        /// <summary>
        /// Returns only the reference, which is how a ServicesRef shows wherever it is turned into
        /// text.
        /// </summary>
        public override string ToString()
        {
            return Service_Ref;
        }
    }
}
