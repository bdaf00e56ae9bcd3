using Newtonsoft.Json;

namespace BelvaRo.DTO
{
    // ReSharper disable once InconsistentNaming
    public class ReceiveTokenDTO
    {
        #region Properties
        /// <summary>
        /// JSON names are mapped one to one; note that "UPI", "Email" and "UID" are capitalised on
        /// the wire while the others use camelCase.
        /// </summary>
        [JsonProperty("token")]
        public string Token
        {
            get;
            set;
        }
        [JsonProperty("currentLoginCountry")]
        public string CurrentLoginCountry
        {
            get;
            set;
        }
        [JsonProperty("currentLoginBranch")]
        public string CurrentLoginBranch
        {
            get;
            set;
        }
        [JsonProperty("loginUserName")]
        public string LoginUserName
        {
            get;
            set;
        }
        [JsonProperty("UPI")]
        public string UPI
        {
            get;
            set;
        }
        [JsonProperty("Email")]
        public string Email
        {
            get;
            set;
        }
        /// <summary>
        /// Arrives as a string here, while the User table stores UID as an int key, so it must be
        /// parsed before saving.
        /// </summary>
        [JsonProperty("UID")]
        public string UID
        {
            get;
            set;
        }
        [JsonProperty("currentLoginBranchName")]
        public string CurrentLoginBranchName
        {
            get;
            set;
        }
        [JsonProperty("userName")]
        public string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// Set by the server when sign-in fails; callers should check it before using Token.
        /// </summary>
        [JsonProperty("errorMessage")]
        public string ErrorMessage
        {
            get;
            set;
        }
        #endregion

    }
    /// <summary>
    /// Send token data transfer object.
    /// </summary>
    public class SendTokenDTO
    {
        #region Properties
        /// <summary>
        /// Gets or sets the application identifier.
        /// </summary>
        /// <value>The application identifier.</value>
        [JsonProperty("applicationId")]
        public string ApplicationId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets domain Url
        /// </summary>
        /// <value>Domain Url</value>
        [JsonProperty("domainUrl")]
        public string DomainUrl
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the device serial.
        /// </summary>
        /// <value>The device serial.</value>
        [JsonProperty("deviceSerial")]
        public string DeviceSerial
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the device MAC.
        /// </summary>
        /// <value>The device MAC.</value>
        [JsonProperty("deviceMAC")]
        public string DeviceMAC
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the CSL.
        /// </summary>
        /// <value>The CSL.</value>
        [JsonProperty("CSL")]
        public string CSL
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        [JsonProperty("password")]
        public string Password
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the device info.
        /// </summary>
        /// <value>The device info.</value>
        [JsonProperty("deviceInfo")]
        public string DeviceInfo
        {
            get;
            set;
        }
        #endregion
    }
}
