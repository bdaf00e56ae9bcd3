/*
 * Each method builds a PostDataObject from a controller path, a verb name and a parameter string.
 * It creates a RestClient typed to the expected reply and hands both to ReadDataPostAsync along
 * with CurrentUser.GetToken(). The read methods unwrap a list from a wrapper model, while the
 * update methods return the reply string as is. The only state the methods share is the static
 * CurrentUser that supplies ids, so the calls are independent and can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using BelvaRo.Helpers.RestClient;
using BelvaRo.Authentication;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Milestones;

namespace BelvaRo.SAL
{
    /// <summary>
    /// Wraps the milestone endpoints. Every call sends the current user's token, and parameters are
    /// joined into a query-style string; only the free-text values are escaped.
    /// </summary>
    public class MilestonesService
    {
        /// <summary>
        /// The group is the user's fixed GroupID and the "other group" flag 0. Returns the Milestones list
        /// from the response wrapper.
        /// </summary>
        public static async Task<List<MilestoneModel>> ReadWorkOrderMilestones(int PWO_Id)
        {
            // The client is typed to the wrapper model, not to the list itself.
            var restClient = new RestClient<WorkOrderMilestoneModel>();

            // Example: PWO_Id 42, GroupID 7 and UserId 15 give
            // "woId=42&Is_Other_Group=0&Group_Id=7&loginId=15".
            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/ReadWOMilestones/",
                methodType = "Get",
                @params = "woId=" + PWO_Id + "&Is_Other_Group=" + "0" + "&Group_Id=" + CurrentUser.GroupID + "&loginId=" + CurrentUser.UserId
            };

            WorkOrderMilestoneModel data = await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
            // If ReadDataPostAsync yields a null wrapper, this line throws instead of returning
            // null.
            return data.Milestones;


        }
        /// <summary>
        /// Sends only the milestone id, with no user id, and returns the MilestonesHold list of the
        /// root model.
        /// </summary>
        public static async Task<List<MilestoneHoldModel>> ReadWOMilestoneHold(int SR_WO_Milestone_Id)
        {
            var restClient = new RestClient<MilestoneHoldRootModel>();
            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/ReadWOMilestoneHold/",
                methodType = "Get",
                @params = "woMilestoneId=" + SR_WO_Milestone_Id.ToString()
            };

            return (await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken())).MilestonesHold;
        }

        public static async Task<string> UpdatePlannedDate(int SR_WO_Milestone_Id, string plannedDate)
        {
            // plannedDate is inserted verbatim, without escaping, so its text must already be in
            // the form the server parses.
            var restClient = new RestClient<string>();

            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/UpdatePlannedDate",
                methodType = "POST",
                @params = string.Format("woMilestoneId={0}&plannedDate={1}&UserId={2}", SR_WO_Milestone_Id, plannedDate,CurrentUser.UserId)
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }

        public static async Task<string> UpdateActualDate(int SR_WO_Milestone_Id, string actualDate)
        {
            // actualDate is inserted verbatim as well; a '&' inside it would split the parameter
            // string.
            var restClient = new RestClient<string>();

            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/UpdateActualDate",
                methodType = "POST",
                @params = string.Format("woMilestoneId={0}&actualDate={1}&UserId={2}", SR_WO_Milestone_Id, actualDate,CurrentUser.UserId)
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }

        public static async Task<string> UpdateWOMilestoneRFS(int SR_WO_Milestone_Id, string Is_RFS,int PWO_Id)
        {
            // Unlike the other updates, this call sends the work order id and no UserId; Is_RFS is
            // passed as the caller's string.
            var restClient = new RestClient<string>();

            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/UpdateWOMilestoneRFS",
                methodType = "POST",
                @params = string.Format("woMilestoneId={0}&Is_RFS={1}&WOId={2}", SR_WO_Milestone_Id, Is_RFS,PWO_Id)
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }

        public static async Task<string> UpdateWOMilestoneStatus(string SR_WO_Milestone_Ids, string MilestoneStatusId)
        {
            // SR_WO_Milestone_Ids is one string, so whatever separator the caller used to list
            // several ids reaches the server unchanged.
            var restClient = new RestClient<string>();

            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/UpdateWOMilestoneStatus",
                methodType = "POST",
                @params = string.Format("woMilestoneIds={0}&MilestoneStatusId={1}&UserId={2}", SR_WO_Milestone_Ids, MilestoneStatusId,CurrentUser.UserId)
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }

        /// <summary>
        /// RejectionComment defaults to empty, which is the accept case. Its text is URL encoded
        /// into the parameter string.
        /// </summary>
        public static async Task<string> Accept_RejectMilestone(int SR_WO_Milestone_Id, string CurrentAction, string RejectionComment = "")
        {
            // Example: the comment "redo & check" is encoded as "redo+%26+check", so its '&'
            // cannot start a new parameter; CurrentAction is not encoded.
            var restClient = new RestClient<string>();

            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/Accept_RejectMilestone",
                methodType = "POST",
                @params = string.Format("woMilestoneId={0}&CurrentAction={1}&RejectionComment={2}&UserId={3}", SR_WO_Milestone_Id, CurrentAction, WebUtility.UrlEncode(RejectionComment), CurrentUser.UserId)
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }

        public static async Task<string> SendMilestonesToSubco(int pwoId, int Company_Id)
        {
            // Besides the login id, this call also takes the country and the current login branch
            // from CurrentUser.
            var restClient = new RestClient<string>();

            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/SendMilestonesToSubco",
                methodType = "POST",
                @params = string.Format("pwoId={0}&Company_Id={1}&loginId={2}&CountryId={3}&BranchId={4}", pwoId, Company_Id, CurrentUser.UserId, CurrentUser.CountryId, CurrentUser.CurrentLoginBranch)
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }

        public static async Task<string> AddMilestoneReasonCode(string woMilestoneIds, string PWOID, string ReasonHistoryMileo, string CurrentReasonAction, string currentValue, string SR_Reason_IDs, string MilestoneStatusHold)
        {
            // Eight values fill placeholders {0} to {7} in order, with UserId sixth. PWOID is sent
            // under the key onePWOID, and only ReasonHistoryMileo is URL encoded.
            var restClient = new RestClient<string>();

            PostDataObject postData = new PostDataObject()
            {
                callBackMethod = "/GARRALIAMilestones/AddMilestoneReasonCode",
                methodType = "POST",
                @params = string.Format("woMilestoneIds={0}&onePWOID={1}&ReasonHistoryMileo={2}&CurrentReasonAction={3}&currentValue={4}&UserId={5}&SR_Reason_IDs={6}&MilestoneStatusHold={7}"
                    , woMilestoneIds, PWOID, WebUtility.UrlEncode(ReasonHistoryMileo), CurrentReasonAction, currentValue, CurrentUser.UserId, SR_Reason_IDs,MilestoneStatusHold)
            };

            return await restClient.ReadDataPostAsync(postData, CurrentUser.GetToken());
        }

        
    }
}
