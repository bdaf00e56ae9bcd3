/*
 * Reads reason categories, and the reason codes within one category, from the remote API. Each
 * call builds its own RestClient and PostDataObject and sends CurrentUser.GetToken(). Both calls
 * send "Get" and keep no state.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;

using BelvaRo.Authentication;
using BelvaRo.MvvM.Models.Sites;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.ReasonCode;

namespace BelvaRo.SAL
{
    public class ReasonCodeService
    {
        public static async Task<List<ReasonCategoryModel>> ReadReasonCategories()
        {
            var client = new RestClient<List<ReasonCategoryModel>>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAReasonCode/ReadGARRALIAReasonCategory/",
                methodType = "Get"
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        public static async Task<List<ReasonCodeModel>> ReadReasonCodes(int Sr_Reason_Category_ID)
        {
            var client = new RestClient<List<ReasonCodeModel>>();
            // IS_CNQ is always sent as 0, so callers cannot choose it; for category 5 the params
            // read "Sr_Reason_Category_ID=5&IS_CNQ=0".
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAReasonCode/ReadGARRALIAReason/",
                @params = string.Format("Sr_Reason_Category_ID={0}&IS_CNQ={1}", Sr_Reason_Category_ID, 0),
                methodType = "Get"
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }
    }
}
