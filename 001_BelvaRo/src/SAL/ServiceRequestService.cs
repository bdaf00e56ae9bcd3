/*
 * Three read calls against the service-request endpoints: services by work order id, activities by
 * project service id, and items by project service slip id. Each call takes one id, inserts it
 * unencoded with string.Format, and uses the shared RestClient and PostDataObject pattern. The
 * token comes from CurrentUser.GetToken.
 */
using BelvaRo.Authentication;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models.ServiceRequest;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class ServiceRequestService
    {
        /// <summary>
        /// The key PWO_ID here matches the parameter name, spelled with underscores as the endpoint
        /// expects.
        /// </summary>
        public static async Task<List<ServicesWorkOrder>> GetServicesWorkOrder(string PWO_ID)
        {
            RestClient<List<ServicesWorkOrder>> _ServiceRequestService = new RestClient<List<ServicesWorkOrder>>();

            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAServiceRequest/GetServicesWorkOrder/",
                methodType = "Get",
                @params = string.Format("PWO_ID={0}", PWO_ID)
            };

            // GetToken runs before the request is sent, so a token older than 20 minutes is
            // refreshed first.
            return await _ServiceRequestService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Keyed by Project_Services_ID, not by work order id, and returns a list of activity rows.
        /// </summary>
        public static async Task<List<ActivitiesWorkOrder>> GetActivitiesServiceWorkOrder(string Project_Services_ID)
        {
            RestClient<List<ActivitiesWorkOrder>> _ServiceRequestService = new RestClient<List<ActivitiesWorkOrder>>();

            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAServiceRequest/GetActivitiesServiceWorkOrder/",
                methodType = "Get",
                @params = string.Format("Project_Services_ID={0}", Project_Services_ID)
            };

            return await _ServiceRequestService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        public static async Task<List<ItemsWorkOrder>> GetItemsActivitiesServiceWorkOrder(string Project_Services_Slips_ID)
        {
            RestClient<List<ItemsWorkOrder>> _ServiceRequestService = new RestClient<List<ItemsWorkOrder>>();

            // Uses upper-case GET where the two calls above use Get; the value is passed to
            // ReadDataPostAsync unchanged.
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAServiceRequest/GetItemsActivitiesServiceWorkOrder/",
                methodType = "GET",
                @params = string.Format("Project_Services_Slips_ID={0}", Project_Services_Slips_ID)
            };

            // Returns the item rows for the given slip id as a list.
            return await _ServiceRequestService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }
    }
}
