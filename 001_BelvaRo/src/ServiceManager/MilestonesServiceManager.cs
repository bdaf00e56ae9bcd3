/*
 * Routes milestone operations for a work order to MilestonesService. It covers reading milestones
 * and their holds, updating planned and actual dates, RFS and status, accept/reject, sending to a
 * subcontractor and adding reason codes. The class is static and stateless. Each method awaits a
 * single service call and returns its string or list result as is. Exceptions are logged to debug
 * output and rethrown with their original stack trace, so callers decide how to react.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using BelvaRo.MvvM.Models;
using BelvaRo.MvvM.Models.Milestones;
using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
    public static class MilestonesServiceManager
    {
        /// <summary>
        /// Takes the work order id as an int and returns the service's list without filtering or
        /// sorting it.
        /// </summary>
        public static async Task<List<MilestoneModel>> ReadWorkOrderMilestones(int PWO_Id)
        {
            try
            {
                return await MilestonesService.ReadWorkOrderMilestones(PWO_Id);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. ReadWorkOrderMilestones Function:\n" + e);
                throw;
            }
        }

        /// <summary>
        /// Reads hold entries for one milestone, keyed by the milestone id rather than the work
        /// order id.
        /// </summary>
        public static async Task<List<MilestoneHoldModel>> ReadWOMilestoneHold(int SR_WO_Milestone_Id)
        {
            try
            {
                return await MilestonesService.ReadWOMilestoneHold(SR_WO_Milestone_Id);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. ReadWOMilestoneHold Function:\n" + e);
                throw;
            }

        }
        /// <summary>
        /// The date arrives as a string and is forwarded as is. No parsing or format check happens
        /// here, so the expected format is whatever the service accepts.
        /// </summary>
        public static async Task<string> UpdatePlannedDate(int SR_WO_Milestone_Id, string plannedDate)
        {
            try
            {

                return await MilestonesService.UpdatePlannedDate(SR_WO_Milestone_Id, plannedDate);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. UpdatePlannedDate Function:\n" + e);
                throw;
            }
          
        }

        /// <summary>
        /// Mirrors UpdatePlannedDate for the actual date, with the same unchecked string handling.
        /// </summary>
        public static async Task<string> UpdateActualDate(int SR_WO_Milestone_Id, string actualDate)
        {
            try
            {

                return await MilestonesService.UpdateActualDate(SR_WO_Milestone_Id, actualDate);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. UpdateActualDate Function:\n" + e);
                throw;
            }
         
        }

        /// <summary>
        /// Is_RFS is a string, not a bool, and goes to the service exactly as the caller wrote it,
        /// together with the work order id.
        /// </summary>
        public static async Task<string> UpdateWOMilestoneRFS(int SR_WO_Milestone_Id,string Is_RFS,int PWO_Id)
        {
            try
            {

                return await MilestonesService.UpdateWOMilestoneRFS(SR_WO_Milestone_Id, Is_RFS, PWO_Id);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. UpdateWOMilestoneRFS Function:\n" + e);
                throw;
            }
         
        }

        /// <summary>
        /// Both the id list and the status id travel as single strings. The plural parameter
        /// suggests several ids in one value, but this method does no splitting itself.
        /// </summary>
        public static async Task<string> UpdateWOMilestoneStatus(string SR_WO_Milestone_Ids, string MilestoneStatusId)
        {
            try
            {

                return
                    await MilestonesService.UpdateWOMilestoneStatus (SR_WO_Milestone_Ids, MilestoneStatusId);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. UpdateWOMilestoneStatus Function:\n" + e);
                throw;
            }
           
         
        }

        /// <summary>
        /// When the caller omits RejectionComment, the empty-string default is what the service
        /// receives, so accept calls need only the id and the action.
        /// </summary>
        public static async Task<string> Accept_RejectMilestone(int SR_WO_Milestone_Id,string CurrentAction,
         string RejectionComment = "")
        { 
            try
            {

                return
                    await
                        MilestonesService.Accept_RejectMilestone(SR_WO_Milestone_Id, CurrentAction,
                            RejectionComment);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. Accept_RejectMilestone Function:\n" + e);
                throw;
            }
        }

        /// <summary>
        /// Sends a work order's milestones for one company; both ids are ints passed straight
        /// through.
        /// </summary>
        public static async Task<string> SendMilestonesToSubco(int pwoId, int Company_Id)
        {
            try
            {

                return await MilestonesService.SendMilestonesToSubco(pwoId, Company_Id);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. SendMilestonesToSubco Function:\n" + e);
                throw;
            }
         
        }


        /// <summary>
        /// All seven values are strings forwarded positionally. Because they share one type, a
        /// swapped pair still compiles, so keep the order aligned with the service signature.
        /// </summary>
        public static async Task<string> AddMilestoneReasonCode(string woMilestoneIds,
            string PWOID, string ReasonHistoryMileo,
            string CurrentReasonAction, string currentValue, string SR_Reason_IDs, string MilestoneStatusHold)
        {
            try
            {
                return await MilestonesService.AddMilestoneReasonCode(woMilestoneIds, PWOID,
               ReasonHistoryMileo, CurrentReasonAction, currentValue, SR_Reason_IDs,
               MilestoneStatusHold);
            }
            catch (Exception e)
            {

                Debug.WriteLine("Error in ServiceManager. AddMilestoneReasonCode Function:\n" + e);
                throw;
            }
          
        }


    }
}
