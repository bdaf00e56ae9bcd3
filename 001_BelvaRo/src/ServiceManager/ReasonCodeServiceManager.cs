/*
 * Reads reason categories, and the reason codes for one category ID, from ReasonCodeService,
 * returning each list as the service gives it. A caller needs a category ID before it can ask for
 * codes.
 */
using BelvaRo.MvvM.Models.ReasonCode;
using BelvaRo.SAL;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelvaRo.ServiceManager
{
    public class ReasonCodeServiceManager
    {
        public static async Task<List<ReasonCategoryModel>> ReadReasonCategories()
        {
            return await ReasonCodeService.ReadReasonCategories();
        }

        public static async Task<List<ReasonCodeModel>> ReadReasonCodes(int Sr_Reason_Category_ID)
        {
            return await ReasonCodeService.ReadReasonCodes(Sr_Reason_Category_ID);
        }
    }
}
