/*
 * Gets the current version record for an OS name from VersionService. It offers a synchronous form
 * that returns the value directly and an awaited form for async callers.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.SAL;
using System.Threading.Tasks;

namespace BelvaRo.ServiceManager
{
    public class VersionServiceManager
    {
        public static CurrentVersionResult GetCurrentVersion(string OS)
        {
            return VersionService.GetCurrentVersion(OS);
        }
        public static async Task<CurrentVersionResult> GetCurrentVersionAsync(string OS)
        {
            return await VersionService.GetCurrentVersionAsync(OS);
        }
    }
}
