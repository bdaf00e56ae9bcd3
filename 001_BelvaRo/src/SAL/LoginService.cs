/*
 * Obtains a login token from the web API and keeps a saved user's token current. Login and
 * LoginSync sign the device details and credentials as an HS256 JSON Web Token with the configured
 * key. They send it in an "assertion" header on a POST to the API address and deserialize the
 * reply into ReceiveTokenDTO. When a call fails (for LoginSync, only when it throws), a static
 * flag allows one recovery: EditSetting saves a newly fetched API address into the profile
 * setting, and Login runs again. RefreshToken calls LoginSync with the user's decrypted password
 * and then saves or deletes the user according to the result.
 */
using BelvaRo.Configuration;
using JWT;
using ModernHttpClient;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Net.Http;
using BelvaRo.DTO;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using BelvaRo.Helpers.RestClient;
using BelvaRo.ServiceManager;
using Xamarin.Forms;
using BelvaRo.Resx;
using Xamarin.Forms.Xaml;
using System.Collections.Concurrent;
using BelvaRo.Enums;
using BelvaRo.Authentication;
using BelvaRo.Helpers;

namespace BelvaRo.SAL
{
    public class LoginService
    {
        private static bool _ExceptionApi { set; get; }
        /// <summary>
        /// Static, so a single recovery attempt is shared by every login in the process. Nothing in
        /// this class sets it back to false, so once the address has been switched, each later
        /// failure goes straight to the error path.
        /// </summary>
        public static bool ExceptionApi
        {
            set { _ExceptionApi = value; }
            get { return _ExceptionApi; }
        }

        /// <summary>
        /// Returns the token DTO on success. Most failures return a DTO with ErrorMessage set. It
        /// returns null when the request threw and no new API address could be obtained.
        /// </summary>
        public async static Task<ReceiveTokenDTO> Login(string CSL, string Password)
            {

            try
            {
                SendTokenDTO WebToken = new SendTokenDTO();
                WebToken.ApplicationId = Configuration.AppConfiguration.ApplicationId;
                WebToken.DomainUrl = BelvaRo.Helpers.RestClient.RestClientHelper.API_URL;
                WebToken.DeviceSerial = Configuration.AppConfiguration.DeviceSerial;
                WebToken.DeviceMAC = Configuration.AppConfiguration.DeviceMAC;
                WebToken.CSL = CSL;
                WebToken.Password = Password;
                // DeviceInfo is set here but not in LoginSync, so the two tokens differ in that
                // one claim.
                WebToken.DeviceInfo = Configuration.AppConfiguration.DeviceInfo;

                var message = new HttpRequestMessage();
                message.RequestUri = new Uri(BelvaRo.Helpers.RestClient.RestClientHelper.API_URL);
                message.Method = HttpMethod.Post;
                // The whole DTO, password included, becomes the JWT payload, signed with the UTF-8
                // bytes of SecureKey; HS256 is symmetric, so the server needs the same key to
                // check it.
                var token = JsonWebToken.Encode(WebToken, Encoding.UTF8.GetBytes(AppConfiguration.SecureKey), JwtHashAlgorithm.HS256
                                                );
                message.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                message.Headers.Add("assertion", token);
                // The body carries no credentials, only the callBackMethod name with methodType
                // GET and empty params; the user's identity travels only in the assertion header.
                var postData = JsonConvert.SerializeObject(new PostDataObject() { callBackMethod = "GARRALIATokens/GenerateToken", methodType = "GET", @params = "" });
                message.Content = new StringContent(postData, Encoding.UTF8, "application/json");

                HttpClient client = RestClientHelper.GetClient();
                // 10000 ms means a request still pending after 10 seconds ends in a
                // TaskCanceledException, which the catch below handles.
                client.Timeout = TimeSpan.FromMilliseconds(10000);
                HttpResponseMessage response = await client.SendAsync(message);
                if (response.IsSuccessStatusCode)
                {

                    // SendAsync with the default completion option has already buffered the
                    // content, so blocking on Result here only reads that buffer.
                    return JsonConvert.DeserializeObject<ReceiveTokenDTO>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    // Example: a 500 reply with the flag false and a non-empty fetched address
                    // saves the address, sets the flag and recurses. If that second Login also
                    // fails, the flag is true, so it returns an error DTO from the else branch,
                    // keeping the recursion one level deep.
                    if (!ExceptionApi)
                    {
                        string url = await RestClient<string>.GetAPIUrl();
                        if (!String.IsNullOrEmpty(url))
                        {
                            await EditSetting(url);
                            // Set before recursing; otherwise a retry that failed again would
                            // fetch an address and recurse again without limit.
                            ExceptionApi = true;
                            return await Login(CSL, Password);
                        }
                        else
                        {

                            // A second fetch is tried once when the first returns null or empty;
                            // if that too is empty, the caller gets the connection-failed message.
                            url = await RestClient<string>.GetAPIUrl();
                            if (!String.IsNullOrEmpty(url))
                            {
                                await EditSetting(url);
                                ExceptionApi = true;
                                return await Login(CSL, Password);
                            }
                            else
                            {
                                ReceiveTokenDTO ErrorifNotFound = new ReceiveTokenDTO();
                                ErrorifNotFound.ErrorMessage = AppResources.AtlasServerConnectionFailed;
                                return ErrorifNotFound;
                            }
                        }
                    }
                    else
                    {


                        // With the flag already used, the server is probed; if it is unreachable,
                        // a connection error is reported and only the connection-failed message is
                        // returned.
                        bool isAlive = await ValidationServiceManager.IsAPIAlive();
                        if (!isAlive)
                        {
                            RestClient<bool>.SendErrorConnection();
                            ReceiveTokenDTO res = new ReceiveTokenDTO();
                            res.ErrorMessage = AppResources.AtlasServerConnectionFailed;

                            return res;
                        }

                        // The server answers probes but the token request failed, so the login
                        // view model is cleaned up; unlike the unreachable case, this DTO also
                        // names the user in LoginUserName.
                        App.Locator.Login.Cleanup();
                        ReceiveTokenDTO Error = new ReceiveTokenDTO();
                        Error.LoginUserName = CSL;
                        Error.ErrorMessage = AppResources.AtlasServerConnectionFailed;

                        return Error;
                    }
                }
            }
            catch (Exception EX){

                // Any exception from the request, the timeout included, runs the same recovery as
                // a non-success reply. There are two differences: when no address can be found the
                // method returns null, and when the server is alive ErrorMessage holds EX's stack
                // trace.
                try
                {
                    if (!ExceptionApi)
                    {
                        string url = await RestClient<string>.GetAPIUrl();
                        if (!String.IsNullOrEmpty(url))
                        {
                            await EditSetting(url);
                            ExceptionApi = true;
                            return await Login(CSL, Password);
                        }
                        else
                        {

                            url = await RestClient<string>.GetAPIUrl();
                            if (!String.IsNullOrEmpty(url))
                            {
                                await EditSetting(url);
                                ExceptionApi = true;
                                return await Login(CSL, Password);
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {


                        bool isAlive = await ValidationServiceManager.IsAPIAlive();
                        if (!isAlive)
                        {
                            RestClient<bool>.SendErrorConnection();
                            ReceiveTokenDTO res = new ReceiveTokenDTO();
                            res.ErrorMessage = AppResources.AtlasServerConnectionFailed;

                            return res;
                        }

                        App.Locator.Login.Cleanup();
                        ReceiveTokenDTO Error = new ReceiveTokenDTO();
                        Error.LoginUserName = CSL;
                        Error.ErrorMessage = EX.StackTrace;
                        return Error;
                    }
                }
                catch (Exception EX2)
                {

                    // Reached only if the recovery itself throws. The probe is blocked on with
                    // Result here, so if IsAPIAlive also throws, that exception leaves Login
                    // wrapped in an AggregateException.
                    bool isAlive = ValidationServiceManager.IsAPIAlive().Result;
                    if (!isAlive)
                    {
                        RestClient<bool>.SendErrorConnection();
                        ReceiveTokenDTO res = new ReceiveTokenDTO();
                        res.ErrorMessage = AppResources.AtlasServerConnectionFailed;

                        return res;
                    }

                    ReceiveTokenDTO Error = new ReceiveTokenDTO();
                    Error.LoginUserName = CSL;
                    Error.ErrorMessage = EX2.StackTrace;
                    return Error;
                }
            }

        }
        /// <summary>
        /// Stores CurrentServer as the WebApiLink of the first profile setting row and inserts a
        /// row when there is none. A new row gets MaxUploadDocumentSize 20.00 and Version 1. An
        /// existing row gets the link and 20.00 but keeps its Version and other fields. The result
        /// is always 0 and only gives callers a task to await or Wait on.
        /// </summary>
        private static async Task<int> EditSetting(string CurrentServer)
        {

            var ProfileSettingRepository = new OfflineManager.ProfileSettingRepository();
            // The read is synchronous; only the insert or edit is awaited.
            var profileSetting = ProfileSettingRepository.GetFirstOrDefault();
            if (profileSetting == null)
            {
                await ProfileSettingRepository.insertDataAsync(new DL.SQLite.Tables.ProfileSetting() { WebApiLink = CurrentServer, MaxUploadDocumentSize = 20.00, Version = 1 });
            }
            else
            {
                profileSetting.WebApiLink = CurrentServer;
                profileSetting.MaxUploadDocumentSize = 20.00;
                await ProfileSettingRepository.editDataAsync(profileSetting);
            }
            return 0;
        }
        /// <summary>
        /// Blocking twin of Login, used by RefreshToken. A non-success reply returns null at once
        /// with no address switch; only an exception starts the recovery.
        /// </summary>
        public static ReceiveTokenDTO LoginSync(string CSL, string Password)
        {
            SendTokenDTO WebToken = new SendTokenDTO();
            WebToken.ApplicationId = Configuration.AppConfiguration.ApplicationId;
            WebToken.DomainUrl = BelvaRo.Helpers.RestClient.RestClientHelper.API_URL;
            WebToken.DeviceSerial = Configuration.AppConfiguration.DeviceSerial;
            WebToken.DeviceMAC = Configuration.AppConfiguration.DeviceMAC;
            WebToken.CSL = CSL;
            WebToken.Password = Password;

            var message = new HttpRequestMessage();
            message.RequestUri = new Uri(BelvaRo.Helpers.RestClient.RestClientHelper.API_URL);
            message.Method = HttpMethod.Post;
            var token = JsonWebToken.Encode(WebToken, Encoding.UTF8.GetBytes(AppConfiguration.SecureKey), JwtHashAlgorithm.HS256
                                            );
            message.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            message.Headers.Add("assertion", token);
            var postData = JsonConvert.SerializeObject(new PostDataObject() { callBackMethod = "GARRALIATokens/GenerateToken", methodType = "GET", @params = "" });
            message.Content = new StringContent(postData, Encoding.UTF8, "application/json");


            // Unlike Login, the request is built outside the try, so an exception from building
            // the Uri or the token reaches the caller instead of starting recovery.
            try
            {
                HttpClient client = RestClientHelper.GetClient();
                client.Timeout = TimeSpan.FromMilliseconds(10000);
                // A timeout or network failure surfaces here as an AggregateException, which the
                // catch still takes because it catches Exception.
                HttpResponseMessage response = client.SendAsync(message).Result;
                if (response.IsSuccessStatusCode)
                {

                    return JsonConvert.DeserializeObject<ReceiveTokenDTO>(response.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception EX)
            {

                try
                {
                    if (!ExceptionApi)
                    {

                        string url = RestClient<string>.GetAPIUrl().Result;
                        if (!String.IsNullOrEmpty(url))
                        {
                            // Waits for the new address to be saved before the retry below.
                            EditSetting(url).Wait();
                            ExceptionApi = true;
                            // The retry goes through the async Login, so a failed retry follows
                            // Login's rules and can return an error DTO rather than null.
                            return Login(CSL, Password).Result;
                        }
                        else
                        {

                            url = RestClient<string>.GetAPIUrl().Result;
                            if (!String.IsNullOrEmpty(url))
                            {
                                EditSetting(url).Wait();
                                ExceptionApi = true;
                                return Login(CSL, Password).Result;
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {

                        bool isAlive = ValidationServiceManager.IsAPIAlive().Result;
                        if (!isAlive)
                        {
                            RestClient<bool>.SendErrorConnection();
                            ReceiveTokenDTO res = new ReceiveTokenDTO();
                            res.ErrorMessage = AppResources.AtlasServerConnectionFailed;

                            return res;
                        }

                        App.Locator.Login.Cleanup();
                        // Unlike Login, a live server here yields null, which RefreshToken treats
                        // as "leave the user as is".
                        return null;
                    }
                }
                catch (Exception e2)
                {

                    bool isAlive = ValidationServiceManager.IsAPIAlive().Result;
                    if (!isAlive)
                    {
                        RestClient<bool>.SendErrorConnection();
                        ReceiveTokenDTO res = new ReceiveTokenDTO();
                        res.ErrorMessage = AppResources.AtlasServerConnectionFailed;

                        return res;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs synchronously throughout, blocking on LoginSync, and re-logs in with the user's
        /// stored CSL and decrypted password.
        /// </summary>
        public static void RefreshToken(DL.SQLite.Tables.User currentUser)
        {
            OfflineManager.CurrentUserRepository userRepository = new OfflineManager.CurrentUserRepository();
            // IGlobalMethods is resolved through the Xamarin.Forms DependencyService; if no
            // implementation is registered, Get returns null and this line throws.
            ReceiveTokenDTO tokenUser = LoginService.LoginSync(currentUser.CSL, Xamarin.Forms.DependencyService.Get<BelvaRo.DependencyServices.Global.IGlobalMethods>().Decript(currentUser.Password));

            // A null result, from a failed reply or an unrecoverable exception in LoginSync,
            // leaves the stored user and token untouched.
            if (tokenUser != null)
            {
                if (String.IsNullOrWhiteSpace(tokenUser.ErrorMessage))
                {
                    currentUser.Token = tokenUser.Token;
                    currentUser.Saved_Time = DateTime.Now;
                    // Saved_Time is local time; the task returned by editDataAsync is not awaited
                    // here.
                    userRepository.editDataAsync(currentUser);
                }
                else if (tokenUser.ErrorMessage != AppResources.AtlasServerConnectionFailed)
                {
                    // Any other error message deletes the stored user; a connection failure keeps
                    // it, as its credentials were not refused. On iOS this is reported through the
                    // "CRM" message; on other platforms it is thrown.
                    userRepository.deleteDataAsync(currentUser);
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        MessagingCenter.Send<object>(new Exception("Invalid User."), "CRM");
                    }
                    else
                    {
                        throw new Exception("Invalid User.");
                    }
                }
            }
        }
    }
}
