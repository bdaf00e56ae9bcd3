/*
 * Wraps the project-site endpoints of the remote API as static async calls. Each method creates a
 * fresh RestClient typed to the result it expects. It fills a PostDataObject with an endpoint
 * path, a verb name and a query-style params string, then awaits ReadDataPostAsync with
 * CurrentUser.GetToken(). Every read sends "Get", and the milestone updates and the reason-code
 * call send "Post". No state is held between calls, so the methods can be called in any order; the
 * only inputs they share are CurrentUser's country id, user id and token.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

using System.Threading.Tasks;
using System.Collections.Generic;

using Newtonsoft.Json;

using Xamarin.Forms;

using BelvaRo.MvvM.Models;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models.Sites;
using BelvaRo.Authentication;
using BelvaRo.MvvM.Models.ProjectSite;

namespace BelvaRo.SAL
{
    public class ProjectSiteService
    {
        /// <summary>
        /// Returns one page of project sites for the given filters, taking the country and login
        /// ids from CurrentUser rather than from arguments. With the defaults the params string
        /// ends in "&amp;startRowIndex=1&amp;maximumRows=10". Passing null for either paging
        /// argument leaves its value empty, because concatenating a null int? yields an empty
        /// string.
        /// </summary>
        public static async Task<List<ProjectSiteModel>> ReadProjectSiteList(
            int customerId,
            int projectId,
            string site,
            string projectSiteRef,
            int statusId,
            int? startRowIndex = 1,
            int? maximumRows = 10)
        {
            var client = new RestClient<List<ProjectSiteModel>>();
            // Values are concatenated as given, so a null site or projectSiteRef is sent as an
            // empty value such as "site=&".
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/GetAllProjectSites/",
                methodType = "Get",
                @params =
                    "countryId=" + CurrentUser.CountryId + "&" +
                    "loginId=" + CurrentUser.UserId + "&" +
                    "customerId=" + customerId + "&" +
                    "projectId=" + projectId + "&" +
                    "site=" + site + "&" +
                    "projectSiteRef=" + projectSiteRef + "&" +
                    "statusId=" + statusId + "&startRowIndex=" + startRowIndex + "&maximumRows=" + maximumRows
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// Takes the same filters as ReadProjectSiteList but no paging, so a list page and its
        /// total can be requested with matching arguments. The total comes back typed as string,
        /// and any conversion to a number is left to the caller.
        /// </summary>
        public static async Task<string> ReadProjectSiteListCount(
           int customerId,
           int projectId,
           string site,
           string projectSiteRef,
           int statusId
           )
        {
            var client = new RestClient<string>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/GetAllProjectSitesCount/",
                methodType = "Get",
                @params =
                    "countryId=" + CurrentUser.CountryId + "&" +
                    "loginId=" + CurrentUser.UserId + "&" +
                    "customerId=" + customerId + "&" +
                    "projectId=" + projectId + "&" +
                    "site=" + site + "&" +
                    "projectSiteRef=" + projectSiteRef + "&" +
                    "statusId=" + statusId
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        public static async Task<ProjectSiteModel> ReadProjectSiteDetails(int projectSiteId)
        {
            var client = new RestClient<ProjectSiteModel>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/GetProjectSiteDetails/",
                methodType = "Get",
                @params = "projectSiteId=" + projectSiteId
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        public static async Task<List<ProjectSiteTaskModel>> ReadProjectSiteTasks(int projectSiteId)
        {
            var client = new RestClient<List<ProjectSiteTaskModel>>();
            // The key here is "ProjectSiteId", capitalised unlike the "projectSiteId" key in
            // ReadProjectSiteDetails. The key text is part of the params string, so keep each
            // literal as it is when editing.
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/ReadProjectSiteTasks/",
                methodType = "Get",
                @params = "ProjectSiteId=" + projectSiteId
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// Reads the services under one project-site task. The id is formatted into the single key
        /// SR_Project_Site_Tasks_ID, so 42 gives "SR_Project_Site_Tasks_ID=42".
        /// </summary>
        public static async Task<List<ProjectSiteTaskServiceModel>> ReadProjectSiteTaskServices(int SR_Project_Site_Tasks_ID)
        {
            var client = new RestClient<List<ProjectSiteTaskServiceModel>>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/ReadProjectSiteTaskServices/",
                methodType = "Get",
                @params = string.Format("SR_Project_Site_Tasks_ID={0}", SR_Project_Site_Tasks_ID)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// Uses the same key and task id as ReadProjectSiteTaskServices, but calls the milestones
        /// endpoint for that task.
        /// </summary>
        public static async Task<List<ProjectSiteTaskMilestoneModel>> ReadProjectSiteTaskMilestones(int SR_Project_Site_Tasks_ID)
        {
            var client = new RestClient<List<ProjectSiteTaskMilestoneModel>>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/ReadProjectSiteTaskMilestones/",
                methodType = "Get",
                @params = string.Format("SR_Project_Site_Tasks_ID={0}", SR_Project_Site_Tasks_ID)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// Reads the milestones of a whole project site, keyed by SR_Project_Site_ID rather than by
        /// a task id.
        /// </summary>
        public static async Task<List<ProjectSiteMilesoneModel>> ReadProjectSiteMilesones(int SR_Project_Site_ID)
        {
            var client = new RestClient<List<ProjectSiteMilesoneModel>>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/ReadProjectSiteMilestones/",
                methodType = "Get",
                @params = string.Format("SR_Project_Site_ID={0}", SR_Project_Site_ID)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        public static async Task<List<Project_Site_Status>> ReadProjectSiteStatus()
        {
            var client = new RestClient<List<Project_Site_Status>>();
            // This is the only read in this class that sets no params, so no filter values and
            // none of CurrentUser's ids are sent, only the token.
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/ReadProjectSiteStatus/",
                methodType = "Get"
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// Sets a milestone's planned date. plannedDate is inserted as given, so its format is
        /// whatever the caller passes, and CurrentUser.UserId is appended under the UserId key.
        /// </summary>
        public static async Task<string> UpdateProjectSiteMilestonePlanned(int ProjectSiteTaskMilestoneId, string plannedDate)
        {
            var client = new RestClient<string>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/UpdateProjectSiteMilestonePlanned/",
                methodType = "Post",
                @params = string.Format("ProjectSiteTaskMilestoneId={0}&plannedDate={1}&UserId={2}", ProjectSiteTaskMilestoneId, plannedDate , CurrentUser.UserId)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// Mirrors UpdateProjectSiteMilestonePlanned for the actual date, with the same key layout
        /// and the same UserId.
        /// </summary>
        public static async Task<string> UpdateProjectSiteMilestoneActual(int ProjectSiteTaskMilestoneId, string actualDate)
        {
            var client = new RestClient<string>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/UpdateProjectSiteMilestoneActual/",
                methodType = "Post",
                @params = string.Format("ProjectSiteTaskMilestoneId={0}&actualDate={1}&UserId={2}", ProjectSiteTaskMilestoneId, actualDate, CurrentUser.UserId)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// Unlike the planned and actual updates, this call sends no UserId. Is_External is
        /// formatted by string.Format, so true is sent as "Is_External=True" and false as
        /// "Is_External=False".
        /// </summary>
        public static async Task<string> UpdateProjectSiteMilestoneForecast(int ProjectSiteTaskMilestoneId, string forecastDate, bool Is_External)
        {
            var client = new RestClient<string>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/UpdateProjectSiteMilestoneForecast/",
                methodType = "Post",
                @params = string.Format("ProjectSiteTaskMilestoneId={0}&forecastDate={1}&Is_External={2}", ProjectSiteTaskMilestoneId, forecastDate , Is_External)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// StatusValue and MilestoneType are passed through as given, with UserId placed between
        /// them. For example, id 7, status "S1", user 3 and type "T1" give
        /// "ProjectSiteTaskMilestoneId=7&amp;StatusValue=S1&amp;UserId=3&amp;MilestoneType=T1".
        /// </summary>
        public static async Task<string> UpdateProjectSiteMilestoneStatus(int ProjectSiteTaskMilestoneId, string StatusValue ,string MilestoneType)
        {
            var client = new RestClient<string>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/UpdateProjectSiteMilestoneStatus/",
                methodType = "Post",
                @params = string.Format("ProjectSiteTaskMilestoneId={0}&StatusValue={1}&UserId={2}&MilestoneType={3}", ProjectSiteTaskMilestoneId , StatusValue , CurrentUser.UserId , MilestoneType)
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        /// <summary>
        /// ProjectSiteTaskMilestoneIds and SR_Reason_IDs are plural, so one call can cover several
        /// milestones. MilestoneType is sent under the key "type", not "MilestoneType". The reason
        /// text is URL encoded.
        /// </summary>
        public static async Task<string> AddMilestoneReasonCode(string ProjectSiteTaskMilestoneIds, string ReasonHistory, string CurrentReasonAction, string currentValue, string MilestoneType, string SR_Reason_IDs, string MilestoneStatusHold)
        {
            var client = new RestClient<string>();
            // Only ReasonHistory goes through WebUtility.UrlEncode, so free text such as "late &
            // wet" is sent as "late+%26+wet" and its ampersand cannot end the value early. Every
            // other value, including the id lists, is inserted as given.
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/AddProjectSiteMilestoneReasonCode/",
                methodType = "Post",
                @params = string.Format("ProjectSiteTaskMilestoneIds={0}&ReasonHistory={1}&CurrentReasonAction={2}&currentValue={3}&type={4}&UserId={5}&SR_Reason_IDs={6}&MilestoneStatusHold={7}", ProjectSiteTaskMilestoneIds, WebUtility.UrlEncode(ReasonHistory), CurrentReasonAction, currentValue, MilestoneType, CurrentUser.UserId, SR_Reason_IDs , MilestoneStatusHold )
            };
            return await client.ReadDataPostAsync(info, CurrentUser.GetToken());
        }

        public static async Task<List<MilestoneHoldModel>> ReadProjectSiteMilestoneHoldReason(int ProjectSiteTaskMilestoneId)
        {
            // The response is read as MilestoneHoldRootModel and only its MilestonesHold list is
            // returned, so callers never see the wrapper. If ReadDataPostAsync yields null, the
            // member access throws NullReferenceException.
            var client = new RestClient<MilestoneHoldRootModel>();
            var info = new PostDataObject
            {
                callBackMethod = "/GARRALIAProjectSite/ReadProjectSiteMilestoneHoldReason/",
                methodType = "Get",
                @params = "ProjectSiteTaskMilestoneId=" + ProjectSiteTaskMilestoneId
            };
            return (await client.ReadDataPostAsync(info, CurrentUser.GetToken())).MilestonesHold;
        }
    }
}
