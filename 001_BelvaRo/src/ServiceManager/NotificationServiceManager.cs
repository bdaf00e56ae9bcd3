/*
 * Forwards a user's push token and platform to NotificationService, logging and rethrowing any
 * failure.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using BelvaRo.Enums;
using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
    public class NotificationServiceManager
    {
        /// <summary>
        /// The Platform enum value is passed through unchanged alongside the login id and token
        /// string.
        /// </summary>
        public static async Task<string> UpdateUserGCM_Token(int loginId, string GCMToken, Platform OS)
        {
            try
            {
                return await NotificationService.UpdateUserGCM_Token(loginId, GCMToken, OS);
            }
            catch (Exception ex)
            {

                Debug.WriteLine("Error in ServiceManager. UpdateUserGCM_Token Function:\n" + ex);
                throw;
            }
        }
    }
}
