/*
 * Thin async pass-through to ServiceRequestService for three work-order lookups, each taking one
 * string ID and returning the service layer's list unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models.ServiceRequest;
using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
	public class ServiceRequestServiceManger
    {
		/// <summary>
		/// Awaiting here means any exception from the service call surfaces to the caller of this
		/// method.
		/// </summary>
		public static async Task<List<ServicesWorkOrder>> GetServicesWorkOrder(string PWO_ID)
        {
			return await ServiceRequestService.GetServicesWorkOrder (PWO_ID);
		}

        public static async Task<List<ActivitiesWorkOrder>> GetActivitiesServiceWorkOrder(string Project_Services_ID)
        {
			return await ServiceRequestService.GetActivitiesServiceWorkOrder (Project_Services_ID);
		}

        public static async Task<List<ItemsWorkOrder>> GetItemsActivitiesServiceWorkOrder(string Project_Services_Slips_ID)
        {
			return await ServiceRequestService.GetItemsActivitiesServiceWorkOrder (Project_Services_Slips_ID);
		}
	}
}
