/*
 * Relays contingency operations for a work order to ContingencyService: reading, rejecting,
 * editing, accepting and sending contingency services, plus lookup lists. Each static method
 * awaits exactly one service call and returns its result as is. Any exception is written to debug
 * output and then rethrown with its original stack trace. The class holds no state, so any
 * ordering between these calls must come from the callers or the service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

using BelvaRo.MvvM.Models;

using BelvaRo.SAL;

namespace BelvaRo.ServiceManager
{
    public class ContingencyServiceManger
    {
        public static async Task<WOContingenciesRoot> GetContingency(string PWOID)
        {
            try
            {
                // Returns the service's root object for the work order without inspecting or
                // filtering it.
                return await ContingencyService.GetContnigency(PWOID);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Error in ServiceManager. GetContingency Function:\n" + e);
                throw;
            }
        }

        public static async Task<string> RejectContingency(string PWO_ID,
            string SR_WO_Contingency_Service_ID,
            string RejectComment)
        {
            try
            {
                return await ContingencyService.RejectContingency(PWO_ID,
                    SR_WO_Contingency_Service_ID, RejectComment);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. RejectContingency Function:\n" + ex);
                throw;
            }
        }

        public static async Task<List<GetServiceContingency>> GetServiceContingency(string CountryID)
        {
            try
            {
                return await ContingencyService.GetServiceContingency(CountryID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. GetServiceContingency Function:\n" + ex);
                throw;

            }
        }


        public static async Task<string> UpdateEditContingency(string Contingency_SERVICE_ID, string SR_WO_Contingency_SERVICE_ID)
        {
            try
            {
                return await ContingencyService.UpdateEditContingency(Contingency_SERVICE_ID,
                    SR_WO_Contingency_SERVICE_ID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. UpdateEditContingency Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// The boolean comes straight from the service. A failed call is rethrown rather than
        /// turned into false, so a caller cannot mistake an error for "no reason code needed".
        /// </summary>
        public static async Task<bool> NeedReasonCodeContingencyAccept(string woId, string ServicesID)
        {
            try
            {
                return await ContingencyService.NeedReasonCodeContingencyAccept(woId,
                    ServicesID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. NeedReasonCodeContingencyAccept Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// Takes no arguments, so every call produces a fresh service request; nothing is cached
        /// here.
        /// </summary>
        public static async Task<List<ContingencyResponsibility>> ReadGARRALIAContingencyResponsibility()
        {
            try
            {
                return await ContingencyService.ReadGARRALIAContingencyResponsibility();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. ReadGARRALIAContingencyResponsibility Function:\n" + ex);
                throw;

            }
        }

        /// <summary>
        /// All ten strings are forwarded positionally in the same order. Because they share one
        /// type, swapping two arguments still compiles, so check the order against the service
        /// signature when editing.
        /// </summary>
        public static async Task<string> AcceptContingencyService(string WO_Contingency_SERVICEId,
            string Contingency_SERVICE_ID, string ReasonID, string ReasonName, string AcceptComment,
            string ResposabilityID, string ResposabilityText, string Login_ID,
            string woId, string Master_Missions_ID)
        {
            try
            {
                return await ContingencyService.AcceptContingencyService(WO_Contingency_SERVICEId,
                    Contingency_SERVICE_ID, ReasonID, ReasonName, AcceptComment, ResposabilityID,
                    ResposabilityText, Login_ID, woId, Master_Missions_ID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. AcceptContingencyService Function:\n" + ex);
                throw;
            }
        }


        /// <summary>
        /// Unlike the string-returning operations, this one yields an int taken directly from the
        /// service.
        /// </summary>
        public static async Task<int> SendContingencyService(string PWO_ID, string PWO_Ref, string CountryID,
            string USERID, string WO_Contingency_STATUS_ID)
        {
            try
            {
                return await ContingencyService.SendContingencyService(PWO_ID, PWO_Ref, CountryID,
                    USERID, WO_Contingency_STATUS_ID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ServiceManager. SendContingencyService Function:\n" + ex);
                throw;
            }

        }
    }
}
