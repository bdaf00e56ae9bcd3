/*
 * Fetches site information for a work order by site ID and returns SiteInfoService's result
 * unchanged.
 */
using System;
using System.Threading.Tasks;
using BelvaRo.SAL;
using BelvaRo.MvvM.Models.Sites;

namespace BelvaRo.ServiceManager
{
    public static class SiteInfoServiceManager
    {
        public static async Task<SiteInfoModel> GetWorkOrderSiteInfo(int SiteId)
        {
            return await SiteInfoService.GetWorkOrderSiteInfo(SiteId);
        }
    }
}
