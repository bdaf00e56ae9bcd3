using System;
using System.Threading.Tasks;
using BelvaRo.Resources.Strings;
using BelvaRo.SAL;
using BelvaRo.MvvM.Models.Sites;
using BelvaRo.MvvM.Models.SiteAttachment;

namespace BelvaRo.ServiceManager
{
    /// <summary>
    /// Single pass-through that reads site info for a work order by site id.
    /// </summary>
    public static class SiteInfoServiceManager
    {
        public static async Task<SiteInfoModel> GetWorkOrderSiteInfo(int SiteId)
        {
            return await SiteInfoService.GetWorkOrderSiteInfo(SiteId);
        }
    }
}
