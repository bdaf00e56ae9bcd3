/*
 * Forwards each additional-items request for a work order to AdditionalItemsService and returns
 * that service's result unchanged. Each static method awaits one matching service call inside a
 * try/catch. On failure it writes the exception to debug output under a label and rethrows it, so
 * callers still receive the failure. The methods share no state and can be called in any order.
 * Every argument in this class is a string and is passed through without parsing or validation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

using BelvaRo.MvvM.Models.AdditionalItems;

using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
    public class AdditionalItemsServiceManger
    {

        /// <summary>
        /// Awaiting inside the try, instead of returning the service task directly, is what lets
        /// the catch block see exceptions raised asynchronously by the service call.
        /// </summary>
        public static async Task<List<AdditionalItemsModel>> GetAdditionalItems(string PWOID)
        {
            try
            {
                return await AdditionalItemsService.GetAdditionalItems(PWOID);
            }
            catch (Exception ex)
            {
                // Debug.WriteLine writes only when the DEBUG symbol is defined. In other builds
                // this catch does nothing except rethrow.
                Debug.WriteLine("Error in ServiceManager. GetAdditionalItems Function:\n" + ex);
                // The bare throw rethrows the same exception object with its original stack trace,
                // so the debug line is only a side note and the error is never swallowed.
                throw;
            }
        }


        public static async Task<ValidAddAdditionalItems> ValidAdditionalItems(string GroupType, string GroupID, string CountryID, string PWOID)
        {
            try
            {
                return await AdditionalItemsService.ValidAdditionalItems(GroupType, GroupID, CountryID, PWOID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. ValidAdditionalItems Function:\n" + ex);
                throw;
            }
        }

        public static async Task<string> DeleteAdditionalItem(string Login_ID, string PWOID,
            string PWO_AdditionalItems_ID)
        {
            try
            {
                return await AdditionalItemsService.DeleteAdditionalItem(Login_ID,
                    PWOID, PWO_AdditionalItems_ID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. DeleteAdditionalItem Function:\n" + ex);
                throw;

            }
        }

        /// <summary>
        /// StartIndex and MaxIndex are forwarded as strings with no parsing or range check.
        /// Whatever text the caller supplies reaches the service as is.
        /// </summary>
        public static async Task<List<SearchAdditionalItems>> GetSearchAdditionalItems(string CountryID,
            string PWOID,
            string Service_LSY_Code, string Service_LSY_Type_ID, string StartIndex,
            string MaxIndex)
        {
            try
            {
                return await
                    AdditionalItemsService.GetSearchAdditionalItems(CountryID, PWOID,
                        Service_LSY_Code, Service_LSY_Type_ID, StartIndex, MaxIndex);

            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. GetSearchCountAdditionalItems Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// Takes the same four filter strings as GetSearchAdditionalItems, without the two index
        /// strings. A caller can pair the count with a page fetch by passing identical filters to
        /// both.
        /// </summary>
        public static async Task<int> GetCountSearchAdditionalItems(string CountryID,
            string PWOID,
            string Service_LSY_Code, string Service_LSY_Type_ID)
        {
            try
            {
                return await
                    AdditionalItemsService.GetCountSearchAdditionalItems(CountryID, PWOID,
                        Service_LSY_Code, Service_LSY_Type_ID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. GetSearchCountAdditionalItems Function:\n" + ex);
                throw;
            }
        }

        public static async Task<List<AdditionalItemsType>> AdditionalItemType(string CountryID)
        {
            try
            {
                return await
                    AdditionalItemsService.AdditionalItemType(CountryID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. AdditionalItemType Function:\n" + ex);
                throw;

            }
        }


        public static async Task<List<QuantityWBSEAdditionalItems>> QuantityWBSEAdditionalItems(string PWOID)
        {
            try
            {
                return await AdditionalItemsService.QuantityWBSEAdditionalItems(PWOID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. QuantityWBSEAdditionalItems Function:\n" + ex);
                throw;

            }
        }


        /// <summary>
        /// Quantity, DecimalPlaceRnd and Item_Price arrive as strings and are forwarded in the same
        /// positions. No numeric conversion or rounding happens at this layer.
        /// </summary>
        public static async Task<string> InsertQty_AdditionalItems(string PWOID, string Quantity, string WBSESelected,
            string DecimalPlaceRnd,
            string Item_Price, string ServiceLsyID, string Service_LSY_Company_ID)
        {
            try
            {
                return await AdditionalItemsService.InsertQty_AdditionalItems(PWOID, Quantity,
                    WBSESelected, DecimalPlaceRnd, Item_Price, ServiceLsyID, Service_LSY_Company_ID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. InsertQty_AdditionalItems Function:\n" + ex);
                throw;
            }
        }
    }
}
