/*
 * Fetches the help content for a named page as a string, using the same RestClient and
 * PostDataObject pattern as the other service classes and the token from CurrentUser.GetToken. The
 * page name goes unencoded under the key NamePage.
 */
using BelvaRo.Authentication;
using BelvaRo.Helpers.RestClient;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class HelpPageService
    {
        public static async Task<string> GetHelpPage(string PageName)
        {
            RestClient<string> _HelpPageService = new RestClient<string>();
            PostDataObject _PostDataObject = new PostDataObject
            {
                callBackMethod = "/GARRALIAHelp/GetHelpPageInfo/",
                methodType = "Get",
                @params = string.Format("NamePage={0}", PageName)
            };

            return await _HelpPageService.ReadDataPostAsync(_PostDataObject, CurrentUser.GetToken());
        }

    }
}
