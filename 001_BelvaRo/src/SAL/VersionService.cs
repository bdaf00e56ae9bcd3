/*
 * Asks the API for the current app version of a given operating system without using RestClient.
 * It builds the HTTP request by hand, serialises a PostDataObject as the JSON body and posts it to
 * RestClientHelper.API_URL. The sync and async entry points share GetVersion, which returns null
 * on a non-success status or on any exception. In the exception case it also runs the login
 * cleanup and broadcasts the exception through MessagingCenter.
 */
using Xamarin.Forms;
using System;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using Newtonsoft.Json;

using BelvaRo.MvvM.Models;
using BelvaRo.Helpers.RestClient;
using BelvaRo.Authentication;

namespace BelvaRo.SAL
{
    public class VersionService
    {
        public static CurrentVersionResult GetCurrentVersion(string OS)
        {
            return GetVersion(OS, async: false).Result;
        }

        public static async Task<CurrentVersionResult> GetCurrentVersionAsync(string OS)
        {
            return await GetVersion(OS);
        }

        private static async Task<CurrentVersionResult> GetVersion(string OS, bool async = true)
        {
            HttpRequestMessage request = new HttpRequestMessage
            {
                RequestUri = new Uri(RestClientHelper.API_URL),
                Method = HttpMethod.Post
            };
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The header value is the four-letter text "null", not a missing header, and no user
            // token is used.
            request.Headers.Add("token", "null");
            var postData = new PostDataObject
            {
                callBackMethod = "/GARRALIAVersions/GetCurrentVersion/",
                methodType = "Get",
                @params = "operatingSystem=" + OS
            };
            // The HTTP verb is always POST; the "Get" above is only a field inside the JSON body.
            var json = JsonConvert.SerializeObject(postData);
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            try
            {
                HttpClient client = RestClientHelper.GetClient();
                client.Timeout = new TimeSpan(0, 0, 30);
                HttpResponseMessage response = async ? await client.SendAsync(request) : client.SendAsync(request).Result;
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<CurrentVersionResult>(response.Content.ReadAsStringAsync().Result);
                }
                return null;
            }
            catch (Exception e)
            {
                App.Locator.Login.Cleanup();
                MessagingCenter.Send((object)e, "CRM");
                return null;
            }
        }
    }
}
