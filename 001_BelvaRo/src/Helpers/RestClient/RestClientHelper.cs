using System;
using System.Net.Http;
using BelvaRo.OfflineManager;
using ModernHttpClient;

namespace BelvaRo.Helpers.RestClient
{
    public static class RestClientHelper
    {
        /// <summary>
        /// The stored ProfileSetting.WebApiLink, trimmed; the BELVARO_API_URL environment variable
        /// takes its place where it is set.
        /// </summary>
        public static string API_URL
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("BELVARO_API_URL");
                if (string.IsNullOrWhiteSpace(url))
                {
                    url = new ProfileSettingRepository().GetFirstOrDefault()?.WebApiLink;
                }
                return url?.Trim();
            }
        }

        public static HttpClient GetClient()
        {
            return new HttpClient(new NativeMessageHandler());
        }
    }
}
