/*
 * Forwards project site requests to ProjectSiteService, and each method awaits one service call
 * and returns its result untouched. The calls fall into groups: a paged site search with a
 * separate count, one site's details, and its tasks with their services and milestones. Others
 * cover status lookups, milestone date and status updates, and milestone reason codes with hold
 * reasons. No state is kept between calls, and no argument is checked or converted on the way
 * through.
 */
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.ProjectSite;
using BelvaRo.SAL;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelvaRo.ServiceManager
{
    public class ProjectSiteServiceManager
    {
        #region Site Sumamry Search      
        /// <summary>
        /// A call without paging arguments asks for start row 1 and 10 rows. Because both
        /// parameters are nullable, a caller can also pass null explicitly, and that null is
        /// forwarded as null rather than replaced by the default.
        /// </summary>
        public static async Task<List<ProjectSiteModel>> ReadProjectSiteList(int customerId, int projectId, string site, string projectSiteRef, int statusId, int? startRowIndex = 1, int? maximumRows = 10)
        {
            return await ProjectSiteService.ReadProjectSiteList(customerId, projectId, site, projectSiteRef, statusId, startRowIndex, maximumRows);
        }
        /// <summary>
        /// This takes the same filters as ReadProjectSiteList but no paging, so passing identical
        /// filters to both gives a page and the total it belongs to. The count comes back as a
        /// string, not a number.
        /// </summary>
        public static async Task<string> ReadProjectSiteListCount(int customerId, int projectId, string site, string projectSiteRef, int statusId)
        {
            return await ProjectSiteService.ReadProjectSiteListCount(customerId, projectId, site, projectSiteRef, statusId);
        }
        #endregion

        #region Project SiteDetail
        public static async Task<ProjectSiteModel> ReadProjectSiteDetails(int projectSiteId)
        {
            return await ProjectSiteService.ReadProjectSiteDetails(projectSiteId);
        }
        #endregion

        #region Site MilesTone
        public static async Task<List<ProjectSiteTaskModel>> ReadProjectSiteTasks(int projectSiteId)
        {
            return await ProjectSiteService.ReadProjectSiteTasks(projectSiteId);
        }
        public static async Task<List<ProjectSiteTaskServiceModel>> ReadProjectSiteTaskServices(int SR_Project_Site_Tasks_ID)
        {
            return await ProjectSiteService.ReadProjectSiteTaskServices(SR_Project_Site_Tasks_ID);
        }
        public static async Task<List<ProjectSiteTaskMilestoneModel>> ReadProjectSiteTaskMilestones(int SR_Project_Site_Tasks_ID)
        {
            return await ProjectSiteService.ReadProjectSiteTaskMilestones(SR_Project_Site_Tasks_ID);
        }
        public static async Task<List<ProjectSiteMilesoneModel>> ReadProjectSiteMilesones(int SR_Project_Site_ID)
        {
            return await ProjectSiteService.ReadProjectSiteMilesones(SR_Project_Site_ID);
        }
        public static async Task<List<Project_Site_Status>> ReadProjectSiteStatus()
        {
            return await ProjectSiteService.ReadProjectSiteStatus();
        }
        /// <summary>
        /// The dates in this update and the next two are plain strings forwarded without parsing or
        /// formatting here, so their format is whatever the service accepts.
        /// </summary>
        public static async Task<string> UpdateProjectSiteMilestonePlanned(int ProjectSiteTaskMilestoneId, string plannedDate)
        {
            return await ProjectSiteService.UpdateProjectSiteMilestonePlanned(ProjectSiteTaskMilestoneId, plannedDate);
        }
        public static async Task<string> UpdateProjectSiteMilestoneActual(int ProjectSiteTaskMilestoneId, string actualDate)
        {
            return await ProjectSiteService.UpdateProjectSiteMilestoneActual(ProjectSiteTaskMilestoneId, actualDate);
        }
        public static async Task<string> UpdateProjectSiteMilestoneForecast(int ProjectSiteTaskMilestoneId, string forecastDate, bool Is_External)
        {
            return await ProjectSiteService.UpdateProjectSiteMilestoneForecast(ProjectSiteTaskMilestoneId, forecastDate, Is_External);
        }
        /// <summary>
        /// StatusValue and MilestoneType are free strings, not enums, so an unrecognized value is
        /// not caught at this layer.
        /// </summary>
        public static async Task<string> UpdateProjectSiteMilestoneStatus(int ProjectSiteTaskMilestoneId, string StatusValue, string MilestoneType)
        {
            return await ProjectSiteService.UpdateProjectSiteMilestoneStatus(ProjectSiteTaskMilestoneId, StatusValue, MilestoneType);
        }
        #endregion

        #region MilesTone ReasonCode 
        /// <summary>
        /// Milestone IDs and reason IDs each arrive as a single string, so several values travel as
        /// one argument and are not split or counted here. All seven strings reach the service in
        /// the order they are received.
        /// </summary>
        public static async Task<string> AddMilestoneReasonCode(string ProjectSiteTaskMilestoneIds, string ReasonHistory, string CurrentReasonAction, string currentValue, string MilestoneType, string SR_Reason_IDs, string MilestoneStatusHold)
        {
            return await ProjectSiteService.AddMilestoneReasonCode(ProjectSiteTaskMilestoneIds, ReasonHistory, CurrentReasonAction, currentValue, MilestoneType, SR_Reason_IDs, MilestoneStatusHold);
        }

        public static async Task<List<MilestoneHoldModel>> ReadProjectSiteMilestoneHoldReason(int ProjectSiteTaskMilestoneId)
        {
            return await ProjectSiteService.ReadProjectSiteMilestoneHoldReason(ProjectSiteTaskMilestoneId);
        }
        #endregion
    }
}
