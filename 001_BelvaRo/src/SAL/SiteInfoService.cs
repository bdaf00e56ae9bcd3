/*
 * Fetches the information for one site as a SiteInfoModel, sending the id under the key "id" with
 * a "Get" verb and the current user's token.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

using System.Threading.Tasks;

using Newtonsoft.Json;

using Xamarin.Forms;

using BelvaRo.MvvM.Models.Sites;
using BelvaRo.Helpers.RestClient;
using BelvaRo.Authentication;

namespace BelvaRo.SAL
{
    public class SiteInfoService
    {
        public static async Task<SiteInfoModel> GetWorkOrderSiteInfo(
            int SiteId)
        {
            var client = new RestClient<SiteInfoModel>();
            // No CurrentUser ids are added here; the site id is the only value sent.
            var info = new PostDataObject
            {
                callBackMethod = "/SDTsites/Readsiteinfo/",
                methodType = "Get",
                @params = "id=" + SiteId
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }
    }
}
