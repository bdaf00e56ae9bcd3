/*
 * Reads supplier-receive data from the SDTSRM endpoints. Each static method creates its own
 * RestClient typed to its result and fills a PostDataObject with an endpoint path, the method type
 * "Get" and a query string. It then awaits ReadDataPostAsync with the current user's token. The
 * class shares no state between calls apart from Authentication.CurrentUser, which must be set
 * before any call because its token is read on every request. The methods do not depend on one
 * another and may be called in any order.
 */
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.SRM;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    /// <summary>
    /// Has no fields, and every member is static, so there is nothing to construct or keep alive.
    /// </summary>
    public class SRMService
    {
        /// <summary>
        /// The work order id is the only query parameter; for WOID 42 the query string is
        /// "WOID=42". GetComparePoInfo, GetSRMTransactionHistory and GetSRMInfo build the same
        /// query and differ only in endpoint path and result type.
        /// </summary>
        public static async Task<List<ReceivePoInfo>> GetPOInfo(int WOID)
        {
            RestClient<List<ReceivePoInfo>> client = new RestClient<List<ReceivePoInfo>>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetPOInfo/",
                methodType = "Get",
                @params = "WOID=" + WOID,

            };
            // The token is read from the current user at call time, so a change of current user
            // applies to the next request.
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());
        }

        public static async Task<List<ReceiveComparePo>> GetComparePoInfo(int WOID)
        {
            RestClient<List<ReceiveComparePo>> client = new RestClient<List<ReceiveComparePo>>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetComparePoInfo/",
                methodType = "Get",
                @params = "WOID=" + WOID,

            };
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());
        }

        public static async Task<List<ReceiveTransactionHistory>> GetSRMTransactionHistory(int WOID)
        {
            RestClient<List<ReceiveTransactionHistory>> client = new RestClient<List<ReceiveTransactionHistory>>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetSRMTransactionHistory/",
                methodType = "Get",
                @params = "WOID=" + WOID,

            };
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Paging values are appended without checks. For WOID 7, startRowIndex 20 and maximumRows
        /// 10, the query is "WOID=7&amp;startRowIndex=20&amp;maximumRows=10".
        /// </summary>
        public static async Task<List<ReceiveSCLIsInfo>> GetSCLIsInfo(int WOID, int startRowIndex, int maximumRows)
        {
            RestClient<List<ReceiveSCLIsInfo>> client = new RestClient<List<ReceiveSCLIsInfo>>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetSCLIsInfo/",

                methodType = "Get",
                @params = "WOID=" + WOID + "&startRowIndex=" + startRowIndex + "&maximumRows=" + maximumRows,

            };
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());

        }

        /// <summary>
        /// Unlike the other readers, this one asks RestClient for a single ReceiveSrmInfo rather
        /// than a list.
        /// </summary>
        public static async Task<ReceiveSrmInfo> GetSRMInfo(int WOID)
        {
            RestClient<ReceiveSrmInfo> client = new RestClient<ReceiveSrmInfo>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetSRMInfo/",
                methodType = "Get",
                @params = "WOID=" + WOID,

            };
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// GetRequesters, GetRecipients and GetPlants share this shape: one branch_ID parameter and
        /// a PickerDictionary list as the result. Branch 3 gives "branch_ID=3", and only the
        /// endpoint path differs between them.
        /// </summary>
        public static async Task<List<PickerDictionary>> GetRequesters(int branch_ID)
        {
            RestClient<List<PickerDictionary>> client = new RestClient<List<PickerDictionary>>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetRequesters/",
                methodType = "Get",
                @params = "branch_ID=" + branch_ID,

            };
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());
        }

        public static async Task<List<PickerDictionary>> GetRecipients(int branch_ID)
        {
            RestClient<List<PickerDictionary>> client = new RestClient<List<PickerDictionary>>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetRecipients/",
                methodType = "Get",
                @params = "branch_ID=" + branch_ID,

            };
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());
        }

        public static async Task<List<PickerDictionary>> GetPlants(int branch_ID)
        {
            RestClient<List<PickerDictionary>> client = new RestClient<List<PickerDictionary>>();
            PostDataObject p = new PostDataObject()
            {
                callBackMethod = "/SDTSRM/GetPlants/",
                methodType = "Get",
                @params = "branch_ID=" + branch_ID,

            };
            return await client.ReadDataPostAsync(p, Authentication.CurrentUser.GetToken());
        }
    }
}
