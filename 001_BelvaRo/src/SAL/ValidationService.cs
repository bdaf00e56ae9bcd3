/*
 * Checks whether the API answers its liveness endpoint and returns the bool from
 * ReadIsServerValid. It passes a fixed literal token instead of CurrentUser.GetToken(), so it does
 * not read CurrentUser at all.
 */
using BelvaRo.Helpers.RestClient;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelvaRo.SAL
{
    public class ValidationService
    {
        public static async Task<bool> IsAPIAlive()
        {
            var client = new RestClient<bool>();
            var postData = new PostDataObject
            {
                callBackMethod = "/Validations/IsAlive/",
                methodType = "Get"
            };
            string token = "ATLAS YOUR-API-TOKEN";
            return await client.ReadIsServerValid(postData, token, true);
        }
    }
}
