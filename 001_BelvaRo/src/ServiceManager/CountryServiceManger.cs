/*
 * Passes country requests to CountryService: listing countries, setting a default by branch, and
 * reading country properties and roles. Each method awaits the service, logs any exception to
 * debug output, and rethrows it unchanged.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Country;
using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
    public class CountryServiceManger
    {

        public static async Task<CountryResult> GetCountries()
        {
            try
            {
                return   await CountryService.GetCountries();
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. GetCountries Function:\n" + e);
                throw;
            }
        }
        /// <summary>
        /// Returns the same CountryResult type as GetCountries, taken directly from the service.
        /// </summary>
        public static async Task<CountryResult> SetCountryDefault(string branchId)
        {
            try
            {
                return await CountryService.SetCountryDefault(branchId);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. SetCountryDefault Function:\n" + e);
                throw;
            }
        }


        /// <summary>
        /// Takes no argument yet returns the same CountryRoles type as ReadCountryRoles.
        /// </summary>
        public static async Task<CountryRoles> ReadCountryProperties()
        {
            try
            {
                return await CountryService.ReadCountryProperties();
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. ReadCountryProperties Function:\n" + e);
                throw;
            }
        }


        /// <summary>
        /// The supplier id is the only integer argument in this class and is passed through
        /// unchanged.
        /// </summary>
        public static async Task<CountryRoles> ReadCountryRoles(int SupplierId)
        {
            try
            {
                return await CountryService.ReadCountryRoles(SupplierId);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. ReadCountryRoles Function:\n" + e);
                throw;
            }
        }



    }
}
