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
                // ConvertToShortDateTime returns null for a null or empty date, which is given back
                // as it is.
                return ConvertToShortDateTime(Date)?.ToString(AppConfiguration.DeviceDateFormat) ?? Date;

            }
            catch (Exception ex)
            {
                try
                {
                    // The running app logs the exception; on any failure the input string is
                    // returned unchanged.
                    ((App)Application.Current).LogExceptionAsync(ex);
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
                // A null or empty date is no date. A date that the models already give in the
                // device's format (ConvertToShortDate) is read back in that format. When both
                // fail, ParseExact throws and the catch below tries the general conversion.
                if (string.IsNullOrEmpty(Date))
                    return null;
                if (!DateTime.TryParseExact(Date, AppConfiguration.ServerDateFormat, null, DateTimeStyles.None, out dateTime))
                    dateTime = DateTime.ParseExact(Date, AppConfiguration.DeviceDateFormat, null);
                return dateTime;               
            }
            catch(Exception ex)
            {                            
                try
                {
                    ((App)Application.Current).LogExceptionAsync(ex);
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
