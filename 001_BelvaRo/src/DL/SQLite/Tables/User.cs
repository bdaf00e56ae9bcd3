/*
 * Local row for a signed-in user, keyed by UID without auto-increment, holding login details,
 * token, saved time and a remember-me flag.
 */
using SQLite;
using System;

namespace BelvaRo.DL.SQLite.Tables
{
    /// <summary>
    /// User table.
    /// </summary>
    public class User
    {
        #region Properties
        /// <summary>
        /// The caller must set UID; inserting an existing UID fails, which insertData reports as
        /// -1.
        /// </summary>
        [PrimaryKey]
        public int UID { get; set; }
        public string CSL { get; set; }
        public string CurrentLoginCountry { get; set; }
        public string CurrentLoginBranch { get; set; }
        public string CurrentLoginBranchName { get; set; }
        public string LoginUserName { get; set; }
        public string UPI { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public DateTime Saved_Time { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }

        #endregion


    }
}
