namespace BelvaRo.DependencyServices.Global
{
    /// <summary>
    /// IGlobalMethods interface.
    /// </summary>
    public interface IGlobalMethods
    {
        /// <summary>
        /// Closes the application.
        /// </summary>
        void CloseApplication();
        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        /// <returns>The device identifier.</returns>
        string GetDeviceId();
        /// <summary>
        /// Gets the MAC address.
        /// </summary>
        /// <returns>The MAC address.</returns>
        string GetMacAddress();
        /// <summary>
        /// Gets the device info.
        /// </summary>
        /// <returns>The device info.</returns>
        string GetDeviceInfo();

        /// <summary>
        /// Gets the date time format.
        /// </summary>
        /// <returns>The date time format.</returns>
        string GetDeviceDateFormat();
        /// <summary>
        /// Returns the installed app version as text.
        /// </summary>
        string GetAppVersion();

        /// <summary>
        /// Gets the SDK version.
        /// </summary>
        /// <returns>The SDK version.</returns>
        int GetSDKVersion();

        /// <summary>
        /// Clears the app icon badge count on platforms that support it.
        /// </summary>
        void ResetNotificationBadge();

        /// <summary>
        /// Converting a given string to its encrypted value
        /// </summary>
        /// <returns>The encrypted value</returns>
        /// <param name="text">The string that can be encrypted.</param>      
        string Encrypt(string text);

        /// <summary>
        /// Converting a given encrypted string to its string value
        /// </summary>
        /// <returns>The string value</returns>
        /// <param name="text">The string that can be decrypted.</param>      
        string Decript(string text);


    }
}
