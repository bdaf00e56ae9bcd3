/*
 * Gathers work-order data from SRMService: purchase-order info and its comparison, transaction
 * history, a paged list of SCLIs, and SRM info. It also supplies picker lists of requesters,
 * recipients and plants for a branch. Each method awaits a single service call and returns its
 * result unchanged.
 */
using BelvaRo.MvvM.Models.SRM;
using BelvaRo.SAL;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models;

namespace BelvaRo.ServiceManager
{
    public class SRMServiceManager
    {
       
        public static async Task<List<ReceivePoInfo>> GetPOInfo(int WOID)
        {
            return await SRMService.GetPOInfo(WOID);
        }

        public static async Task<List<ReceiveComparePo>> GetComparePoInfo(int WOID)
        {
            return await SRMService.GetComparePoInfo(WOID);
        }

        public static async Task<List<ReceiveTransactionHistory>> GetSRMTransactionHistory(int WOID)
        {
            return await SRMService.GetSRMTransactionHistory(WOID);
        }

        /// <summary>
        /// Unlike the IFB transaction list, startRowIndex and maximumRows reach the service here in
        /// the same order they are received.
        /// </summary>
        public static async Task<List<ReceiveSCLIsInfo>> GetSCLIsInfo(int WOID, int startRowIndex, int maximumRows)
        {
            return await SRMService.GetSCLIsInfo(WOID, startRowIndex, maximumRows);
        }

        public static async Task<ReceiveSrmInfo> GetSRMInfo(int WOID)
        {
            return await SRMService.GetSRMInfo(WOID);
        }

        /// <summary>
        /// The three picker lookups share one shape, each returning a PickerDictionary list for an
        /// integer branch ID.
        /// </summary>
        public static async Task<List<PickerDictionary>> GetRequesters(int branch_ID)
        {
            return await SRMService.GetRequesters(branch_ID);
        }

        public static async Task<List<PickerDictionary>> GetRecipients(int branch_ID)
        {
            return await SRMService.GetRecipients(branch_ID);
        }

        public static async Task<List<PickerDictionary>> GetPlants(int branch_ID)
        {
            return await SRMService.GetPlants(branch_ID);
        }
    }
}
