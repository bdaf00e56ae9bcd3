/*
 * Wraps the server's contingency endpoints for a work order: reading its contingencies, rejecting,
 * editing and accepting one, looking up the service and responsibility lists, checking for a
 * reason code and triggering the contingency mail. Each method follows one pattern: a new
 * RestClient typed to its result, a PostDataObject carrying endpoint path, method type and
 * parameter string, then ReadDataPostAsync awaited with CurrentUser.GetToken. Free-text values go
 * through WebUtility.UrlEncode, so characters such as & or = in them cannot split the parameter
 * string. Ids are inserted unencoded.
 */
using BelvaRo.Authentication;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class ContingencyService
    {
        /// <summary>
        /// Returns a single WOContingenciesRoot wrapper rather than a list. The work order id goes
        /// under the key id.
        /// </summary>
        public static async Task<WOContingenciesRoot> GetContnigency(string PWOID)
        {
            RestClient<WOContingenciesRoot> _ContingencyService = new RestClient<WOContingenciesRoot>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAContingencies/ReadSDTWOContingencies/",
                methodType = "Get",
                @params = string.Format("id={0}", PWOID)
            };

            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// The server expects "Contingencyid" and "rejectComment"; the comment text is URL encoded.
        /// </summary>
        public static async Task<string> RejectContingency(string PWO_ID, string SR_WO_Contingency_Service_ID, string RejectComment)
        {
            // Example: a comment of "part missing & late" is sent as part+missing+%26+late, so the
            // & inside it does not start a new parameter.
            RestClient<string> _ContingencyService = new RestClient<string>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAContingencies/RejectContingency/",
                methodType = "POST",
                @params = string.Format("PWO_ID={0}&Contingencyid={1}&rejectComment={2}", PWO_ID, SR_WO_Contingency_Service_ID, WebUtility.UrlEncode(RejectComment))
            };

            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }


        /// <summary>
        /// Uses upper-case GET, where some methods here use Get; the value is handed to
        /// ReadDataPostAsync as it is.
        /// </summary>
        public static async Task<List<GetServiceContingency>> GetServiceContingency(string CountryID)
        {
            RestClient<List<GetServiceContingency>> _ContingencyService = new RestClient<List<GetServiceContingency>>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAContingencies/GetServiceContingency/",
                methodType = "GET",
                @params = string.Format("CountryID={0}", CountryID)
            };
            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Sends only the two ids as given; no work order id or login is included.
        /// </summary>
        public static async Task<string> UpdateEditContingency(string Contingency_SERVICE_ID, string SR_WO_Contingency_SERVICE_ID)
        {
            RestClient<string> _ContingencyService = new RestClient<string>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAContingencies/UpdateContingency/",
                methodType = "POST",
                @params = string.Format("Contingency_SERVICE_ID={0}&SR_WO_Contingency_SERVICE_ID={1}", Contingency_SERVICE_ID, SR_WO_Contingency_SERVICE_ID)
            };

            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Calls the GARRALIAServiceReason controller, not the contingency one, and reads the
        /// answer as a bool.
        /// </summary>
        public static async Task<bool> NeedReasonCodeContingencyAccept(string woId, string ServicesID)
        {
            RestClient<bool> _ContingencyService = new RestClient<bool>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAServiceReason/ServiceReasonCNQ/",
                methodType = "GET",
                @params = string.Format("woId={0}&ServicesID={1}", woId, ServicesID)
            };
            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Takes no filter, so the parameter string is empty.
        /// </summary>
        public static async Task<List<ContingencyResponsibility>> ReadGARRALIAContingencyResponsibility()
        {
            RestClient<List<ContingencyResponsibility>> _ContingencyService = new RestClient<List<ContingencyResponsibility>>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAContingencies/ReadGARRALIAContingencyResponsibility/",
                methodType = "GET",
                @params = ""
            };
            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// ReasonName is always encoded. When AcceptComment or ResposabilityText is null or empty,
        /// it is replaced by a single apostrophe instead, so those keys always carry a non-empty
        /// value. Example: a null AcceptComment gives AcceptComment=' in the string, while "ok now"
        /// gives AcceptComment=ok+now.
        /// </summary>
        public static async Task<string> AcceptContingencyService(string WO_Contingency_SERVICEId, string Contingency_SERVICE_ID, string ReasonID, string ReasonName, string AcceptComment, string ResposabilityID, string ResposabilityText, string Login_ID, string woId, string Master_Missions_ID)
        {
            RestClient<string> _ContingencyService = new RestClient<string>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAContingencies/AcceptWOContignecyService/",
                methodType = "POST",
                @params = string.Format("WO_Contingency_SERVICEId={0}&Contingency_SERVICE_ID={1}&ReasonID={2}&ReasonName={3}&AcceptComment={4}&ResposabilityID={5}&ResposabilityText={6}&Login_ID={7}&woId={8}&Master_Missions_ID={9}", WO_Contingency_SERVICEId, Contingency_SERVICE_ID, ReasonID, WebUtility.UrlEncode(ReasonName), (AcceptComment == null || AcceptComment == "" ? "'" : WebUtility.UrlEncode(AcceptComment)), ResposabilityID, (ResposabilityText == null || ResposabilityText == "" ? "'" : WebUtility.UrlEncode(ResposabilityText)), Login_ID, woId, Master_Missions_ID)
            };
            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Sent as Get with four ids, and the server's answer is read as an int.
        /// </summary>
        public static async Task<int> SendContingencyService(string PWO_ID, string PWO_Ref, string CountryID, string USERID, string WO_Contingency_STATUS_ID)
        {
            RestClient<int> _ContingencyService = new RestClient<int>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAContingencies/SendMailContingency/",
                methodType = "Get",
                @params = string.Format("PWO_ID={0}&CountryID={1}&USERID={2}&WO_Contingency_STATUS_ID={3}", PWO_ID, CountryID, USERID, WO_Contingency_STATUS_ID)
            };
            return await _ContingencyService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }
    }
}
