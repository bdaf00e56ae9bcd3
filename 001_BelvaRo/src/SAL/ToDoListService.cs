/*
 * Reads the current user's to-do list. The country and login ids come from CurrentUser, and the
 * caller supplies only the action. The action is inserted unencoded into the params string, as in
 * "countryId=1&loginId=2&Action=x".
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

using System.Threading.Tasks;

using Newtonsoft.Json;

using Xamarin.Forms;

using BelvaRo.Authentication;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models;

namespace BelvaRo.SAL
{
    public class ToDoListService
    {
        public static async Task<ToDoList> ReadToDoList(string action)
        {
            var client = new RestClient<ToDoList>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAToDoLists/ReadToDoList/",
                methodType = "Get",
                @params = string.Format("countryId={0}&loginId={1}&Action={2}",
                CurrentUser.CountryId, CurrentUser.UserId, action)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }
    }
}
