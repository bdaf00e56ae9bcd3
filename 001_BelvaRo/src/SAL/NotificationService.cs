/*
 * Registers a device's push notification token and platform with the server for a given login id.
 */
using BelvaRo.Authentication;
using BelvaRo.Enums;
using BelvaRo.Helpers.RestClient;
using System;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class NotificationService
    {
        public static async Task<string> UpdateUserGCM_Token(int loginId, string GCMToken, BelvaRo.Enums.Platform OS)
        {
            var restClient = new RestClient<string>();
            // The platform enum is sent as its integer value, and the token is appended without
            // escaping.
            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIANotifications/UpdatePushNotificationServiceToken",
                methodType = "POST",
                @params = "id=" + loginId + "&notificationToken=" + GCMToken + "&pushNotificationOS=" + (int)OS
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }


    }
}
