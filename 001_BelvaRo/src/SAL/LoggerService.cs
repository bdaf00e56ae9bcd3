/*
 * Reports errors to the server. Both Log overloads flatten their input into a query string for the
 * same AddMobileException route and hand it to SendAsync. SendAsync posts the whole PostDataObject
 * as JSON with the current user's token. Failures never surface to the caller: any exception
 * during sending yields false.
 */
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class LoggerService
    {
        /// <summary>
        /// The login id and device info come from the current user and the app configuration. The
        /// message and stack trace are appended as they are.
        /// </summary>
        public static async Task<bool> Log(Exception ex)
        {
            PostDataObject post = new PostDataObject
            {
                callBackMethod = "Exceptions/AddMobileException/",
                methodType = "Post",
                @params = "loginId=" + Authentication.CurrentUser.UserId + "&deviceInfo=" + Configuration.AppConfiguration.DeviceInfo + "&exceptionMessage=" + ex.Message + "&stackTrace=" + ex.StackTrace
            };
           return await SendAsync(post);
       }

        /// <summary>
        /// Every query value comes from logInfo, so this overload can send an entry recorded for
        /// another user. Only the token still comes from CurrentUser.
        /// </summary>
        public static async Task<bool> Log(LogInfo logInfo)
        {
            PostDataObject post = new PostDataObject
            {
                callBackMethod = "Exceptions/AddMobileException/",
                methodType = "Post",
                @params = "loginId=" + logInfo.UserID + "&deviceInfo=" + logInfo.DeviceInfo + "&exceptionMessage=" + logInfo.ExceptionMessage + "&stackTrace=" + logInfo.StackTrace
            };
            return await SendAsync(post);
        }

        private static async Task<bool> SendAsync(PostDataObject postBody)
        {
            try
            {
                // The request goes to the base API URL. The route travels inside the JSON body as
                // callBackMethod.
                string url = RestClientHelper.API_URL;
                HttpRequestMessage request = new HttpRequestMessage();
                request.RequestUri = new Uri(url);
                request.Method = HttpMethod.Post;
                request.Headers.Add("token", Authentication.CurrentUser.GetToken());
                string jsonBody = JsonConvert.SerializeObject(postBody);
                request.Content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
                var Response = await RestClientHelper.GetClient().SendAsync(request);
                // Returns true only when the status is a success code and the body is a JSON
                // string equal to success in any letter case. A body that deserializes to null
                // makes ToLower throw, and the catch turns that into false.
                return Response.IsSuccessStatusCode && JsonConvert.DeserializeObject<string>(Response.Content.ReadAsStringAsync().Result).ToLower().Equals("success") ? true : false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
