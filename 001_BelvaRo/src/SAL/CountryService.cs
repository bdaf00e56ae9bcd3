/*
 * Wraps four country-related server routes. Each method creates a typed RestClient, fills a
 * PostDataObject with a route, the "Get" method type and a query string built from its argument
 * and from Authentication.CurrentUser, then awaits ReadDataPostAsync with the current user's
 * token. No state is kept between calls, so the methods can run in any order. Each one reads
 * CurrentUser, so each needs a signed-in user.
 */
using System;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models.Country;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class CountryService
    {
        /// <summary>
        /// The only query value is the signed-in user's id, so the list returned depends on who is
        /// logged in.
        /// </summary>
        public static async Task<CountryResult> GetCountries()
        {
          RestClient<CountryResult> client = new RestClient<CountryResult>();
          PostDataObject postData = new PostDataObject
          {
              callBackMethod = "/GARRALIACountry/GetCountries/",
              methodType = "Get",
              @params = string.Format("loginId={0}", Authentication.CurrentUser.UserId)
          };
          return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// The caller's branchId is placed next to the current login id. With branchId "12" and
        /// user 5 the query is branchId=12&amp;loginId=5.
        /// </summary>
        public static async Task<CountryResult> SetCountryDefault(string branchId)
        {
            RestClient<CountryResult> client = new RestClient<CountryResult>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIACountry/SetCountryAsDefault/",
                methodType = "Get",
                @params = string.Format("branchId={0}&loginId={1}", branchId, Authentication.CurrentUser.UserId)
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Takes no argument. The country comes from CurrentUser.CountryId, so the properties read
        /// are those of the user's current country.
        /// </summary>
        public static async Task<CountryRoles> ReadCountryProperties()
        {
            RestClient<CountryRoles> client = new RestClient<CountryRoles>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIACountry/ReadCountryProperties/",
                methodType = "Get",
                @params = string.Format("countryId={0}", Authentication.CurrentUser.CountryId)
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Country and branch come from the current user and only the supplier comes from the
        /// caller. For country 3, branch 12 and supplier 7 the query is
        /// countryId=3&amp;branchId=12&amp;supplierId=7.
        /// </summary>
        public static async Task<CountryRoles> ReadCountryRoles(int SupplierId)
        {
            RestClient<CountryRoles> client = new RestClient<CountryRoles>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIACountry/ReadCountryRoles/",
                methodType = "Get",
                @params = string.Format("countryId={0}&branchId={1}&supplierId={2}", Authentication.CurrentUser.CountryId, Authentication.CurrentUser.CurrentLoginBranch, SupplierId)
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }
    }
}
