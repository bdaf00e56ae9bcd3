/*
 * Wraps the server's additional-items endpoints for a work order: reading its items, checking
 * whether items may be added, searching and counting the catalogue, listing item types and WBSE
 * quantities, inserting a quantity and deleting an item. Each method builds a fresh RestClient
 * typed to its expected result. It fills a PostDataObject with the endpoint path, a method type
 * and a query-style parameter string, then awaits ReadDataPostAsync with the token from
 * CurrentUser.GetToken. The class holds no state, so the methods can be called in any order.
 * Fetching the token may trigger a refresh before the request goes out.
 */
using BelvaRo.Authentication;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models.AdditionalItems;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class AdditionalItemsService
    {
        /// <summary>
        /// Sends the work order id under the key id, while other methods here use PWOID, PWO_ID,
        /// pwo_id or pwoid; each key must match what its endpoint reads.
        /// </summary>
        public static async Task<List<AdditionalItemsModel>> GetAdditionalItems(string PWOID)
        {
            RestClient<List<AdditionalItemsModel>> _AdditionalItemsService = new RestClient<List<AdditionalItemsModel>>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/ReadAdditionalItems/",
                methodType = "Get",
                @params = string.Format("id={0}", PWOID)
            };

            return await _AdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// The group and country values come in as arguments rather than being read from
        /// CurrentUser.
        /// </summary>
        public static async Task<ValidAddAdditionalItems> ValidAdditionalItems(string GroupType, string GroupID, string CountryID, string PWOID)
        {
            RestClient<ValidAddAdditionalItems> _AdditionalItemsService = new RestClient<ValidAddAdditionalItems>();

            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/EnableVisibleAddAdditionalItems/",
                methodType = "Get",
                @params = string.Format("GroupType={0}&GroupID={1}&CountryID={2}&PWO_ID={3}", GroupType, GroupID, CountryID, PWOID)
            };

            return await _AdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Values are inserted by string.Format exactly as given, without URL encoding. Login_ID
        /// comes from the caller, not from CurrentUser.
        /// </summary>
        public static async Task<string> DeleteAdditionalItem(string Login_ID, string PWOID, string PWO_AdditionalItems_ID)
        {
            RestClient<string> _AdditionalItemsService = new RestClient<string>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/DeleteAdditionalItems/",
                methodType = "POST",
                @params = string.Format("Login_ID={0}&PWOID={1}&PWO_AdditionalItems_ID={2}", Login_ID, PWOID, PWO_AdditionalItems_ID)
            };

            return await _AdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Pages through search results. StartIndex and MaxIndex are passed through as strings, and
        /// their meaning is decided by the server.
        /// </summary>
        public static async Task<List<SearchAdditionalItems>> GetSearchAdditionalItems(string CountryID, string PWOID, string Service_LSY_Code, string Service_LSY_Type_ID, string StartIndex, string MaxIndex)
        {
            RestClient<List<SearchAdditionalItems>> _SearchAdditionalItemsService = new RestClient<List<SearchAdditionalItems>>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/SearchGARRALIAAdditionalItems/",
                methodType = "Get",
                @params = string.Format("CountryID={0}&pwo_id={1}&Service_LSY_Code={2}&Service_LSY_Type_ID={3}&StartIndex={4}&MaxIndex={5}", CountryID, PWOID, Service_LSY_Code, Service_LSY_Type_ID, StartIndex, MaxIndex)
            };

            return await _SearchAdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Takes the same four filters and keys as GetSearchAdditionalItems, including the
        /// lower-case pwo_id, but without the paging pair. The same arguments therefore give a
        /// count that matches the search.
        /// </summary>
        public static async Task<int> GetCountSearchAdditionalItems(string CountryID, string PWOID, string Service_LSY_Code, string Service_LSY_Type_ID)
        {
            RestClient<int> _SearchAdditionalItemsService = new RestClient<int>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/CountSearchGARRALIAAdditionalItems/",
                methodType = "Get",
                @params = string.Format("CountryID={0}&pwo_id={1}&Service_LSY_Code={2}&Service_LSY_Type_ID={3}", CountryID, PWOID, Service_LSY_Code, Service_LSY_Type_ID)
            };

            return await _SearchAdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// Lists item types for one country; no work order id is sent.
        /// </summary>
        public static async Task<List<AdditionalItemsType>> AdditionalItemType(string CountryID)
        {
            RestClient<List<AdditionalItemsType>> _AdditionalItemsService = new RestClient<List<AdditionalItemsType>>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/AdditionalItemsType/",
                methodType = "Get",
                @params = string.Format("CountryID={0}", CountryID)
            };

            return await _AdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// The work order id goes under the key PWOID, and the result is a list of quantity rows.
        /// </summary>
        public static async Task<List<QuantityWBSEAdditionalItems>> QuantityWBSEAdditionalItems(string PWOID)
        {
            RestClient<List<QuantityWBSEAdditionalItems>> _AdditionalItemsService = new RestClient<List<QuantityWBSEAdditionalItems>>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/GetQuantityWBSEAdditionalItems/",
                methodType = "Get",
                @params = string.Format("PWOID={0}", PWOID)
            };

            return await _AdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

        /// <summary>
        /// All seven values, including Quantity, Item_Price and DecimalPlaceRnd, arrive as strings
        /// and are sent without formatting or encoding. Any number formatting, such as the decimal
        /// separator, is left to the caller.
        /// </summary>
        public static async Task<string> InsertQty_AdditionalItems(string PWOID, string Quantity, string WBSESelected, string DecimalPlaceRnd, string Item_Price, string ServiceLsyID, string Service_LSY_Company_ID)
        {
            RestClient<string> _AdditionalItemsService = new RestClient<string>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAAdditionalItems/InsertQty_AdditionalItems/",
                methodType = "POST",
                @params = string.Format("pwoid={0}&Quantity={1}&WBSESelected={2}&DecimalPlaceRnd={3}&Item_Price={4}&ServiceLsyID={5}&Service_LSY_Company_ID={6}", PWOID, Quantity, WBSESelected, DecimalPlaceRnd, Item_Price, ServiceLsyID, Service_LSY_Company_ID)
            };

            return await _AdditionalItemsService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }
    }
}
