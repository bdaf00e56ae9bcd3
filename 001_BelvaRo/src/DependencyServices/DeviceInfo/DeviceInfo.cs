using BelvaRo.Configuration;
using BelvaRo.Resx;
using CommonServiceLocator;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BelvaRo.DependencyServices.DeviceInfo
{
    /// <summary>
    /// Device info.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Converts to short date.
        /// </summary>
        /// <returns>The to date time.</returns>
        /// <param name="Date">Date.</param>
        public static string ConvertToShortDate(string Date)
        {
            try
            {
                // ConvertToShortDateTime never returns null when it succeeds, so .Value does not
                // throw for that reason.
                DateTime? DateTime = ConvertToShortDateTime(Date);
                return DateTime.Value.ToString(AppConfiguration.DeviceDateFormat);

            }
            catch (Exception ex)
            {
                try
                {
                    // A new App instance is created only to log the exception; on any failure the
                    // input string is returned unchanged.
                    var app = new App();
                    app.LogExceptionAsync(ex);
                    return Date;

                }

                catch (Exception e)
                {
                    return Date;
                }
            }
        }

        /// <summary>
        /// Converts to short date time.
        /// </summary>
        /// <returns>The to short date time.</returns>
        /// <param name="Date">Date.</param>
        public static DateTime? ConvertToShortDateTime(string Date)
        {
            try
            {               
                DateTime dateTime;
                // A date that the models already give in the device's format (ConvertToShortDate)
                // is read back in that format. When both fail, dateTime is DateTime.MinValue and no
                // exception is raised, so the catch below is not reached for bad formats.
                if (!DateTime.TryParseExact(Date, AppConfiguration.ServerDateFormat, null, DateTimeStyles.None, out dateTime))
                    DateTime.TryParseExact(Date, AppConfiguration.DeviceDateFormat, null, DateTimeStyles.None, out dateTime);
                return dateTime;               
            }
            catch(Exception ex)
            {                            
                try
                {
                    var app = new App();
                    app.LogExceptionAsync(ex);
                    // Convert.ToDateTime may itself throw here, and the exception then reaches the
                    // caller.
                    return Convert.ToDateTime(Date);
                }

                catch(Exception e)
                {               
                    return Convert.ToDateTime(Date);
                }
            }

        }
    }
}
