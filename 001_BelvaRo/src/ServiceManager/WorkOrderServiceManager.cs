/*
 * Routes work-order operations to WorkOrderService: reading and updating a single order, a paged
 * search with a matching count, and lookup lists for statuses, suppliers, customers and projects.
 * It also handles price-revision reads and catalogue alignment. Each method awaits one service
 * call and returns its result without change, and the class keeps no state.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.SAL;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelvaRo.ServiceManager
{
    public static class WorkOrderServiceManager
    {
        public static async Task<WorkOrderModel> ReadWOInfo(int PWO_Id)
        {
            return await WorkOrderService.ReadWOInfo(PWO_Id);
        }
        public static async Task<List<WorkOrderModel>> ReadAllWorkOrders(int Start, int End, SearchSDTWO WOSearch, int SR_Project_Site_ID, string action = "")
        {
            return await WorkOrderService.ReadAllWorkOrders(Start, End, WOSearch, SR_Project_Site_ID, action);
        }

        /// <summary>
        /// This takes exactly the parameters of ReadAllWorkOrders, so callers can pass the same
        /// Start, End, search, site ID and action to both. That gives a page and its count from
        /// matching filters, and action defaults to an empty string in each.
        /// </summary>
        public static async Task<int> CountReadAllWorkOrders(int Start, int End, SearchSDTWO WOSearch, int SR_Project_Site_ID, string action = "")
        {
            return await WorkOrderService.CountReadAllWorkOrders(Start, End, WOSearch, SR_Project_Site_ID, action);
        }
        public static async Task<string> UpdateWOInfo(WorkOrderModel WorkOrder)
        {
            return await WorkOrderService.UpdateWOInfo(WorkOrder);
        }

        public static async Task<List<WO_Status>> SearchWOStatus() {
            return await WorkOrderService.SearchWOStatus();
        }
        /// <summary>
        /// Branch, country, customer and login IDs are strings in these lookups and are forwarded
        /// without parsing. This differs from the integer branch ID used by the SRMServiceManager
        /// pickers.
        /// </summary>
        public static async Task<List<Supplier>> SearchWOSupplier(string BranchID)
        {
            return await WorkOrderService.SearchWOSupplier(BranchID);
        }
        public static async Task<List<Customer>> SearchWOCustomer(string CountryID)
        {
            return await WorkOrderService.SearchWOCustomer(CountryID);
        }
        public static async Task<List<Project>> SearchWOProject(string CustomerID, string LoginId)
        {
            return await WorkOrderService.SearchWOProject(CustomerID, LoginId);
        }

        public static async Task<MvvM.Models.WorkOrder.GARRALIAPriceRevisionList> ReadPriceRevision(string PWOId, string Currency_Value)
        {
            return await WorkOrderService.ReadPriceRevision(PWOId, Currency_Value);
        }

        /// <summary>
        /// Returns the same GARRALIAPriceRevisionList shape as ReadPriceRevision, so the result can
        /// replace the displayed revision list directly.
        /// </summary>
        public static async Task<MvvM.Models.WorkOrder.GARRALIAPriceRevisionList> AlignWOPricesWithCataloguePrices(string PWOId, string Currency_Value)
        {
            return await WorkOrderService.AlignWOPricesWithCataloguePrices(PWOId, Currency_Value);
        }
    }
}
