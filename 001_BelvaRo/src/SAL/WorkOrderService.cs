/*
 * Reads and updates single work orders, lists and counts work orders against a search filter,
 * loads filter choices and reads or aligns price revisions. Every method creates its own
 * RestClient, describes the request in a PostDataObject and awaits ReadDataPostAsync with the
 * current user's token, so nothing is kept between calls. Simple lookups put their arguments in
 * @params as a query string. The list and count calls instead pass an anonymous object as @object
 * and leave @params empty. Authentication.CurrentUser must be set before any call, because its
 * token is read on every request.
 */
using BelvaRo.Helpers;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.WorkOrder;
using BelvaRo.Resx;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    /// <summary>
    /// Static wrappers over the GARRALIAWorkorders endpoints; country and user ids come from
    /// Authentication.CurrentUser, not from callers.
    /// </summary>
    public class WorkOrderService
    {
        /// <summary>
        /// The culture sent is the calling thread's UI culture at call time, so a user on "fr-FR"
        /// sends "CultureName=fr-FR" next to the id.
        /// </summary>
        public static async Task<WorkOrderModel> ReadWOInfo(int PWO_Id)
        {
            String CultureName = CultureInfo.CurrentUICulture.Name;
            RestClient<WorkOrderModel> client = new RestClient<WorkOrderModel>();
            PostDataObject o = new PostDataObject()
            {
                callBackMethod = "/GARRALIAWorkorders/ReadWOInfo/",
                methodType = "Get",
                @params = "id=" + PWO_Id + "&CultureName=" + CultureName
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// WOSearch must not be null, since its fields are read directly. A CategoryWO equal to
        /// AppResources.WO_Category_Parent is sent as "Parent", and any unmatched label, including
        /// null, is sent as the empty string. Start and End go into the payload as start and end
        /// without any check on their order.
        /// </summary>
        public static async Task<List<WorkOrderModel>> ReadAllWorkOrders(int Start, int End, SearchSDTWO WOSearch, int SR_Project_Site_ID, String action = "")
        {

            // The localised category label is mapped to the fixed value, as in CountReadAllWorkOrders.
            var inputData = new
            {
                UserId = Authentication.CurrentUser.UserId,
                WO_Item_Country_ID = Authentication.CurrentUser.CountryId,
                WO_Ref = WOSearch.WO_Ref,
                Category = WOSearch.CategoryWO == AppResources.WO_Category_Normal ? "Normal" : WOSearch.CategoryWO == AppResources.WO_Category_Child ? "Child"
                    : WOSearch.CategoryWO == AppResources.WO_Category_Parent ? "Parent" : "",
                PWO_Status_ID = WOSearch.PWO_Status_ID,
                Supplier_ID = WOSearch.Supplier_ID,
                Customer_ID = WOSearch.Customer_ID,
                Project_ID = WOSearch.Project_ID,
                SiteA = WOSearch.SiteA,
                SiteB = WOSearch.SiteB,
                action = action,
                SR_Project_Site_ID = SR_Project_Site_ID,
                SRM = WOSearch.SRM,
                start = Start,
                end = End
            };
            RestClient<List<WorkOrderModel>> client = new RestClient<List<WorkOrderModel>>();
            // The filter travels in @object with @params empty; how @object reaches the server is
            // up to RestClient.
            PostDataObject o = new PostDataObject()
            {
                @object = inputData,
                callBackMethod = "GARRALIAWorkOrders/GetAllWorkOrders",
                methodType = "Get",
                @params = ""
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// Builds the same anonymous payload as ReadAllWorkOrders, field for field including Start
        /// and End, and expects a single int back. A change to the filter fields has to be made in
        /// both methods for the count and the list to describe the same search.
        /// </summary>
        public static async Task<int> CountReadAllWorkOrders(int Start, int End, SearchSDTWO WOSearch, int SR_Project_Site_ID, String action = "")
        {
            // Uses the same mapping as the ternary chain in ReadAllWorkOrders, written as if/else.
            // The == comparison is ordinal, so a label that does not match the current
            // AppResources text exactly leaves _catgory as "".
            String _catgory = "";
            if (WOSearch.CategoryWO == AppResources.WO_Category_Normal)
            {
                _catgory = "Normal";
            }
            else if (WOSearch.CategoryWO == AppResources.WO_Category_Child)
            {
                _catgory = "Child";
            }
            else if (WOSearch.CategoryWO == AppResources.WO_Category_Parent)
            {
                _catgory = "Parent";
            }

            var inputData = new
            {
                UserId = Authentication.CurrentUser.UserId,
                WO_Item_Country_ID = Authentication.CurrentUser.CountryId,
                WO_Ref = WOSearch.WO_Ref,
                Category = _catgory,
                PWO_Status_ID = WOSearch.PWO_Status_ID,
                Supplier_ID = WOSearch.Supplier_ID,
                Customer_ID = WOSearch.Customer_ID,
                Project_ID = WOSearch.Project_ID,
                SiteA = WOSearch.SiteA,
                SiteB = WOSearch.SiteB,
                action = action,
                SR_Project_Site_ID = SR_Project_Site_ID,
                SRM = WOSearch.SRM,
                start = Start,
                end = End
            };
            RestClient<int> client = new RestClient<int>();
            PostDataObject o = new PostDataObject()
            {
                @object = inputData,
                callBackMethod = "GARRALIAWorkOrders/CountGetAllWorkOrders",
                methodType = "Get",
                @params = ""
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Fields are placed in the query string by string.Format; the free-text description and
        /// configuration are URL encoded.
        /// </summary>
        public static async Task<String> UpdateWOInfo(WorkOrderModel WorkOrder)
        {
            RestClient<String> client = new RestClient<String>();
            // UrlEncode turns a description of "a & b" into "a+%26+b", so an ampersand cannot
            // split the query. A null description or configuration encodes to null, which
            // string.Format writes as nothing. PWO_ID and Is_Installation are written with their
            // default formatting and are not encoded.
            PostDataObject o = new PostDataObject()
            {
                callBackMethod = "GARRALIAWorkorders/UpdateWOInfo",
                methodType = "POST",
                @params = string.Format("pwoId={0}&isInstallation={1}&serviceDescription={2}&configuration={3}", WorkOrder.PWO_ID, WorkOrder.Is_Installation, WebUtility.UrlEncode(WorkOrder.Service_Description), WebUtility.UrlEncode(WorkOrder.Configuration))
            };
            // The string reply is passed back to the caller unchanged.
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Sends an empty query, so only the token differs between callers.
        /// </summary>
        public static async Task<List<WO_Status>> SearchWOStatus()
        {
            RestClient<List<WO_Status>> client = new RestClient<List<WO_Status>>();
            PostDataObject o = new PostDataObject()
            {
                callBackMethod = "GARRALIAWorkorders/SearchWOStatus",
                methodType = "GET",
                @params = ""
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// The branch id is concatenated without URL encoding; "12" gives "BranchID=12".
        /// </summary>
        public static async Task<List<Supplier>> SearchWOSupplier(String BranchID)
        {
            RestClient<List<Supplier>> client = new RestClient<List<Supplier>>();
            PostDataObject o = new PostDataObject()
            {
                callBackMethod = "GARRALIAWorkorders/SearchWOSupplier",
                methodType = "GET",
                @params = "BranchID=" + BranchID
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// Takes the country from its argument rather than from the current user, unlike
        /// SearchWOProject and the price revision calls.
        /// </summary>
        public static async Task<List<Customer>> SearchWOCustomer(String CountryID)
        {
            RestClient<List<Customer>> client = new RestClient<List<Customer>>();
            PostDataObject o = new PostDataObject()
            {
                callBackMethod = "GARRALIAWorkorders/SearchWOCustomer",
                methodType = "GET",
                @params = "CountryID=" + CountryID
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// Combines the caller's CustomerID and LoginId with the current user's CountryId. For
        /// CustomerID "5", LoginId "u1" and CountryId 2, the query is
        /// "CustomerID=5&amp;LoginId=u1&amp;CountryID=2".
        /// </summary>
        public static async Task<List<Project>> SearchWOProject(String CustomerID, String LoginId)
        {
            RestClient<List<Project>> client = new RestClient<List<Project>>();
            PostDataObject o = new PostDataObject()
            {
                callBackMethod = "GARRALIAWorkorders/SearchWOProject",
                methodType = "GET",
                @params = "CustomerID=" + CustomerID + "&LoginId=" + LoginId + "&CountryID=" + Authentication.CurrentUser.CountryId
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Currency_Value is passed through as a string and is not encoded, so whatever separators
        /// the caller used are sent unchanged.
        /// </summary>
        public static async Task<GARRALIAPriceRevisionList> ReadPriceRevision(String PWOId, String Currency_Value)
        {
            RestClient<GARRALIAPriceRevisionList> client = new RestClient<GARRALIAPriceRevisionList>();
            PostDataObject o = new PostDataObject()
            {
                callBackMethod = "GARRALIAWorkorders/ReadWorkOrderPriceRevision",
                methodType = "GET",
                @params = string.Format("PWOId={0}&Country_Id={1}&Currency_Value={2}", PWOId, Authentication.CurrentUser.CountryId, Currency_Value)
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// Builds exactly the same query as ReadPriceRevision and expects the same
        /// GARRALIAPriceRevisionList type; only the endpoint path differs.
        /// </summary>
        public static async Task<GARRALIAPriceRevisionList> AlignWOPricesWithCataloguePrices(String PWOId, String Currency_Value)
        {
            var client = new RestClient<GARRALIAPriceRevisionList>();
            var o = new PostDataObject()
            {
                callBackMethod = "GARRALIAWorkorders/AlignWOPricesWithCataloguePrices",
                methodType = "GET",
                @params = string.Format("PWOId={0}&Country_Id={1}&Currency_Value={2}", PWOId, Authentication.CurrentUser.CountryId, Currency_Value)
            };
            return await client.ReadDataPostAsync(o, Authentication.CurrentUser.GetToken());
        }
    }
}
