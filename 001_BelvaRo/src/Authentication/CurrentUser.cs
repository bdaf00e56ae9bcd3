/*
 * Exposes the signed-in user's session details as static properties, each read from the first
 * record of the local CurrentUserRepository store. GetToken hands out the stored access token, and
 * first asks LoginServiceManager to refresh it when it is missing or older than 20 minutes. The
 * class keeps no state of its own: every property access creates a repository and queries it
 * again, so reading several properties means several separate reads. Every service call shown here
 * takes its token from GetToken before sending a request.
 */
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.OfflineManager;
using BelvaRo.ServiceManager;
using System;
using User = BelvaRo.DL.SQLite.Tables.User;

namespace BelvaRo.Authentication
{
    public class CurrentUser
    {
       
        /// <summary>
        /// Returns 0 when no record is stored; it is the only repository-backed property here that
        /// checks for null before reading a field.
        /// </summary>
        public static int UserId
        {
            get
            {
                CurrentUserRepository repository = new CurrentUserRepository();
                if(repository.GetFirstOrDefault() == null)
                {
                    return 0;
                }
                else
                return repository.GetFirstOrDefault().UID;
            }
        }

        /// <summary>
        /// Reads the record without a null check, as do the other repository-backed properties
        /// below, so a stored session record must exist before any of them is used.
        /// </summary>
        public static string CountryId { get {
                CurrentUserRepository repository = new CurrentUserRepository();
                return repository.GetFirstOrDefault().CurrentLoginCountry;

            } }
        public static string CurrentLoginBranch { get {
                CurrentUserRepository repository = new CurrentUserRepository();
                return repository.GetFirstOrDefault().CurrentLoginBranch;

            }}
        public static string Email { get {
                CurrentUserRepository repository = new CurrentUserRepository() ;
                return repository.GetFirstOrDefault().Email;
            } }
        public static string CurrentLoginBranchName { get {
                CurrentUserRepository repository = new CurrentUserRepository();
                return repository.GetFirstOrDefault().CurrentLoginBranchName;

            }}
        public static string CSL
        {
            get {
                CurrentUserRepository repository = new CurrentUserRepository(); 
                return repository.GetFirstOrDefault().CSL;
                 }
        }

        /// <summary>
        /// GroupID and GroupType are fixed values and are not read from storage.
        /// </summary>
        public static string GroupID { get { return "58"; } }
        public static string GroupType { get { return "RLA"; } }
        public static string LoginUserName
        {
            get {
                CurrentUserRepository repository = new CurrentUserRepository();
                return repository.GetFirstOrDefault().LoginUserName;
            }
        }

        public static string UPI
        {
            get
            {
                CurrentUserRepository repository = new CurrentUserRepository();
                return repository.GetFirstOrDefault().UPI;
            }
        }

        /// <summary>
        /// Example: a record saved 25 minutes ago gives SavedMinutes 25, which is over 20, so
        /// RefreshToken runs with that user object. A record saved 5 minutes ago that already has a
        /// token skips the refresh. The method returns the Token of that same object after the
        /// check, or null when no record exists.
        /// </summary>
        public static string GetToken()
        {
            CurrentUserRepository repository = new CurrentUserRepository();
            User user = repository.GetFirstOrDefault();

            // Starts above the 20-minute limit; a missing session record has nothing to refresh
            // and gives no token.
            double SavedMinutes = 30.0;

            if(user != null)
            {
                DateTime saveDateTime = user.Saved_Time;
                SavedMinutes = (DateTime.Now - saveDateTime).TotalMinutes;
            }
            
                    


            // The user null check is needed here as well, because the starting value of 30 alone
            // would pass the limit and hand a null user to RefreshToken.
            if (user != null && (SavedMinutes > 20.0 || user.Token == null))
            {
                LoginServiceManager.RefreshToken(user);
            }

            return user?.Token;
        }


    }
}
