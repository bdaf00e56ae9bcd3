using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BelvaRo.Enums;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BelvaRo.Helpers.RestClient
{
    /// <summary>
    /// Posts a PostDataObject to the API address and reads the answer as T. A server that cannot
    /// be reached is reported through SendErrorConnection; any other failure, a refused request
    /// included, is sent as "CRM" with the server's answer as the message. Either way the result is
    /// default(T).
    /// </summary>
    public class RestClient<T>
    {
        public async Task<T> ReadDataPostAsync(PostDataObject postData, string token)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(await PostAsync(postData, token));
            }
            catch (HttpRequestException)
            {
                SendErrorConnection();
            }
            catch (Exception e)
            {
                MessagingCenter.Send((object)e, "CRM");
            }
            return default(T);
        }

        /// <summary>
        /// True when the server answers true. The callers report an unreachable server themselves,
        /// so a failure here is silent and only returns false.
        /// </summary>
        public async Task<bool> ReadIsServerValid(PostDataObject postData, string token, bool silent)
        {
            try
            {
                return JsonConvert.DeserializeObject<bool>(await PostAsync(postData, token));
            }
            catch (Exception)
            {
                return false;
            }
        }

        static async Task<string> PostAsync(PostDataObject postData, string token)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(RestClientHelper.API_URL));
            request.Headers.Add("token", token);
            request.Content = new StringContent(JsonConvert.SerializeObject(postData), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await RestClientHelper.GetClient().SendAsync(request);
            string body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(string.IsNullOrEmpty(body) ? response.ReasonPhrase : body);
            }
            return body;
        }

        /// <summary>
        /// Asks the backup lookup for a server address; null when it cannot be had.
        /// </summary>
        public static async Task<string> GetAPIUrl()
        {
            try
            {
                string url = await RestClientHelper.GetClient().GetStringAsync(Server.ProductionBackUP);
                return string.IsNullOrWhiteSpace(url) ? null : url.Trim();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Tells the app that the server cannot be reached ("ConnetionFailed") and reports it to
        /// the connection-failed address without waiting for that report.
        /// </summary>
        public static void SendErrorConnection()
        {
            MessagingCenter.Send((object)"RestClient", "ConnetionFailed");
            RestClientHelper.GetClient().GetAsync(Server.ProdutionServerConnectionFailed).ContinueWith(t => t.Exception);
        }
    }
}
