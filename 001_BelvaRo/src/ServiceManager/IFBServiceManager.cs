/*
 * Passes iFormBuilder transaction requests for a work order straight through to IFBService: a
 * paged list, accept, reject with a comment, and a details view. Each method awaits the matching
 * service call and returns its result unchanged. No state is held, so the methods can be called in
 * any order.
 */
using BelvaRo.MvvM.Models.IFB;
using BelvaRo.SAL;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelvaRo.ServiceManager
{
    public class IFBServiceManager
    {
        /// <summary>
        /// The parameter order differs from the service call: this takes startRowIndex before
        /// maximumRows, and the service takes maximumRows first.
        /// </summary>
        public static async Task<List<iFormBuilderResult>> GetIFBTransactionsList(int WOID, int startRowIndex, int maximumRows)
        {
            return await IFBService.GetIFBTransactionsList(WOID, maximumRows, startRowIndex);
        }

        public static async Task<string> Accept(string Transactions_ID, int actionRoleId, int actionTakerId, int pwoId, int projectServiceId)
        {
            return await IFBService.Accept(Transactions_ID, actionRoleId, actionTakerId, pwoId, projectServiceId);
        }

        /// <summary>
        /// The reject comment is forwarded exactly as given, and nothing here checks it for null or
        /// empty text before the service sees it.
        /// </summary>
        public static async Task<string> Reject(string Transactions_ID, string rejectComment, int actionRoleId, int actionTakerId, int pwoId, int projectServiceId)
        {
            return await IFBService.Reject(Transactions_ID, rejectComment, actionRoleId, actionTakerId, pwoId, projectServiceId);
        }

        public static async Task<string> ViewDetails(string Transactions_ID)
        {
            return await IFBService.ViewDetails(Transactions_ID);
        }
    }
}
