using System;

namespace BelvaRo.DependencyServices.DeviceInfo
{
    /// <summary>
    /// Device info service.
    /// </summary>
    public interface IDeviceInfoService
    {
        /// <summary>
        /// Converts to device short date format.
        /// </summary>
        /// <returns>The to device short date format.</returns>
        /// <param name="inputDateTime">Input date time.</param>
        string ConvertToDeviceShortDateFormat(DateTime inputDateTime);

    }
}
