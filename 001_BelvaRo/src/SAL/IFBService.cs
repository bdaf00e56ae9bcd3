/*
 * Wraps the server's form-transaction audit endpoints: listing a work order's transactions a page
 * at a time, accepting or rejecting one, and fetching its details. Parameter strings are built by
 * concatenation. The list, accept and reject calls add the country, and accept and reject also add
 * the login id, from CurrentUser. Each of these is a separate read of the stored session record,
 * so that record must exist. Every request is awaited through ReadDataPostAsync with
 * CurrentUser.GetToken, and the class keeps no state.
 */
using BelvaRo.Authentication;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models.IFB;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class IFBService
    {
        /// <summary>
        /// The signature takes maximumRows before startRowIndex, but the string sends startRowIndex
        /// first. Example: GetIFBTransactionsList(57, 20, 40) sends
        /// WOID=57&amp;countryId=&lt;stored country&gt;&amp;startRowIndex=40&amp;maximumRows=20.
        /// </summary>
        public static async Task<List<iFormBuilderResult>> GetIFBTransactionsList(int WOID, int maximumRows, int startRowIndex)
        {
            RestClient<List<iFormBuilderResult>> _IFBService = new RestClient<List<iFormBuilderResult>>();
            string _ParamsIFB = "WOID=" + WOID.ToString() +
                                "&countryId=" + CurrentUser.CountryId +
                                "&startRowIndex=" + startRowIndex.ToString() +
                                "&maximumRows=" + maximumRows.ToString();

            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/SDTIFB/GetIFBTransactionsList/",
                methodType = "Get",
                @params = _ParamsIFB
            };

            return await _IFBService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        public static async Task<string> Accept(string Transactions_ID, int actionRoleId, int actionTakerId, int pwoId, int projectServiceId)
        {
            RestClient<string> _IFBService = new RestClient<string>();

            // countryId and loginId are read from CurrentUser at call time. Transactions_ID and
            // the integer ids go in unencoded.
            string _ParamsIFB = "Transactions_ID=" + Transactions_ID + "&actionRoleId=" + actionRoleId.ToString() +
                                "&actionTakerId=" + actionTakerId.ToString() + "&pwoId=" + pwoId.ToString() + "&projectServiceId=" + projectServiceId.ToString() +
                                "&countryId=" + CurrentUser.CountryId + "&loginId=" + CurrentUser.UserId.ToString();

            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/SDTIFB/AcceptAudit/",
                methodType = "Get",
                @params = _ParamsIFB
            };


            return await _IFBService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());

        }

        /// <summary>
        /// Rejects an audit with a reason. The comment is free text, URL encoded.
        /// </summary>
        public static async Task<string> Reject(string Transactions_ID, string rejectComment, int actionRoleId, int actionTakerId, int pwoId, int projectServiceId)
        {
            RestClient<string> _IFBService = new RestClient<string>();
            // Only RejectReason is URL encoded; the ids and CurrentUser values go in as they are.
            string _ParamsIFB = "Transactions_ID=" + Transactions_ID + "&actionRoleId=" + actionRoleId.ToString() + "&RejectReason=" + WebUtility.UrlEncode(rejectComment) +
                                "&actionTakerId=" + actionTakerId.ToString() + "&pwoId=" + pwoId.ToString() + "&projectServiceId=" + projectServiceId.ToString() +
                                "&countryId=" + CurrentUser.CountryId + "&loginId=" + CurrentUser.UserId.ToString();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/SDTIFB/RejectAudit/",
                methodType = "Get",
                @params = _ParamsIFB
            };
            return await _IFBService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }
        /// <summary>
        /// Needs only the transaction id, and adds neither country nor login before sending.
        /// </summary>
        public static async Task<string> ViewDetails(string Transactions_ID)
        {
            RestClient<string> _IFBService = new RestClient<string>();
            string _ParamsIFB = "Transactions_ID=" + Transactions_ID;
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/SDTIFB/ViewDetails/",
                methodType = "Get",
                @params = _ParamsIFB
            };
            return await _IFBService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }
    }
}
