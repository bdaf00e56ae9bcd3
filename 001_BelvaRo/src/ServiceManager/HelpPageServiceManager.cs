/*
 * Passes a help page name straight to HelpPageService and awaits the page text it returns.
 */
using System.Threading.Tasks;
using BelvaRo.SAL;

namespace BelvaRo.ServiceManager {
	public class HelpPageServiceManager {
		public static async Task<string> GetHelpPage (string PageName) {
				return await HelpPageService.GetHelpPage (PageName);
		}
	}
}
