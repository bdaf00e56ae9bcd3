/*
 * Handles sign-in and token refresh through LoginService. It offers an awaited login, a blocking
 * login, and a void refresh that takes the stored user. Every path logs failures to debug output
 * and rethrows them.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using BelvaRo.DTO;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
    public class LoginServiceManager
    {
        public static async Task<ReceiveTokenDTO> Login(string CSL, string Password)
        {
            try
            {
                return await LoginService.Login(CSL, Password);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. Login Function:\n" + e);
                throw;
            }
        }

        /// <summary>
        /// Synchronous twin of Login: it blocks the calling thread until LoginService.LoginSync
        /// returns. Exceptions are caught directly without any await.
        /// </summary>
        public static ReceiveTokenDTO LoginSync(string CSL, string Password)
        {
            try
            {
                return LoginService.LoginSync(CSL, Password);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. LoginSync Function:\n" + e);
                throw;

            }
        }

        /// <summary>
        /// Returns nothing, so success is known only by the absence of an exception. Any effect on
        /// the User object happens inside LoginService.
        /// </summary>
        public static void RefreshToken(User user)
        {
            try
            {
                LoginService.RefreshToken(  user);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. RefreshToken Function:\n" + e);
                throw;

            }
        }
    }
}
