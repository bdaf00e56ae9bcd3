/*
 * Wraps DocumentService for work-order documents. It covers listings and counts, per-document and
 * per-work-order info pages, lookup lists of types, categories and ad hoc info, and edits,
 * uploads, downloads, history, sending to a subcontractor and version deletion. Each static method
 * awaits one service call in a try/catch, writes the exception to debug output and rethrows it, so
 * results and failures reach the caller unchanged. No state is kept between calls. Arguments are a
 * mix of nullable ints, ints, strings and request objects, all forwarded as received.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

using BelvaRo.SAL;
using BelvaRo.MvvM.Models.Document;

namespace BelvaRo.ServiceManager
{
    public class DocumentServiceManager
    {
        /// <summary>
        /// The six filters are nullable ints and go to the service as given, nulls included;
        /// nothing here substitutes defaults.
        /// </summary>
        public static async Task<List<DocumentPlaceholderModel>> GetWoDocuments(int? pwoId,
            int? masterMissionId, int? siteId, int? Doc_Scope_Id, int? group_Id, int? is_Applicable)
        {
            try
            {
                return await DocumentService.GetWoDocuments(pwoId, masterMissionId, siteId,
                    Doc_Scope_Id, group_Id, is_Applicable);
            }
            catch (Exception ex)
            {
                // The printed exception, appended after the label, carries its own stack trace,
                // and that trace is what identifies the failing call.
                Debug.WriteLine("Error in ReadDocumentsListing. ReadDocumentsListing Function:\n" + ex);
                throw;


            }
        }

        /// <summary>
        /// Takes exactly the same six filters as GetWoDocuments, so a listing and its count stay
        /// consistent when a caller passes identical values to both.
        /// </summary>
        public static async Task<int> ReadWODocumentsCount(int? pwoId,
            int? masterMissionId, int? siteId, int? Doc_Scope_Id, int? group_Id, int? is_Applicable)
        {
            try
            {
                return
                    await
                        DocumentService.ReadWODocumentsCount(pwoId, masterMissionId, siteId,
                            Doc_Scope_Id, group_Id, is_Applicable);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. ReadDocumentsListing Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// Takes plain ints rather than nullable ones, so both the work order id and the company id
        /// must be supplied.
        /// </summary>
        public static async Task<List<DocumentPlaceholderModel>> GetWoDocumentsLocal(int pwoId, int ComapnyId)
        {
            try
            {
                return await DocumentService.GetWoDocumentsLocal(pwoId, ComapnyId);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. ReadDocumentsListing Function:\n" + ex);
                throw;

            }
        }

        /// <summary>
        /// startRowIndex and maximumRows are passed through with no range check. Zero or negative
        /// values reach the service as is.
        /// </summary>
        public static async Task<List<DocumentInfo>> GetDocumentInfo(int documentId, int GroupId,
            int startRowIndex, int maximumRows)
        {
            try
            {
                return await DocumentService.GetDocumentInfo(documentId, GroupId,
                    startRowIndex,
                    maximumRows);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. ReadDocumentInfo Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// Same paging shape as GetDocumentInfo, but keyed by a work order id instead of a document
        /// id.
        /// </summary>
        public static async Task<List<DocumentInfo>> GetWODocumentInfo(int PWO_ID, int GroupId,
            int startRowIndex, int maximumRows)
        {
            try
            {
                return await
                    DocumentService.GetWODocumentInfo(PWO_ID, GroupId, startRowIndex,
                        maximumRows);
            }
            catch (Exception ex)
            {

                Debug.WriteLine("Error in ReadDocumentsListing. GetWODocumentInfo Function:\n" + ex);
                throw;

            }
        }

        public static async Task<List<AddhocInfo>> GetAdHocInfo(int CountryId)
        {
            try
            {
                return await DocumentService.GetAdHocInfo(CountryId);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. GetAdHocInfo Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// Country id is a string here, while GetAdHocInfo takes it as an int. Callers convert to
        /// match each signature.
        /// </summary>
        public static async Task<List<DocumentType>> GetDocumentType(string CountryId)
        {
            try
            {
                return await DocumentService.GetDocumentType(CountryId);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. GetDocumentType Function:\n" + ex);
                throw;
            }
        }

        public static async Task<List<DocumentCategory>> GetDocumentCategory(string SR_Doc_Type_Id)
        {
            try
            {
                return await DocumentService.GetDocumentCategory(SR_Doc_Type_Id);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. GetDocumentCategory Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// All three values, including SubcoAccess, are strings forwarded without interpretation.
        /// </summary>
        public static async Task<string> EditDocument(string SR_Document_ID, string SR_Doc_Category_Id,
            string SubcoAccess)
        {
            try
            {
                return await DocumentService.EditDocument(SR_Document_ID, SR_Doc_Category_Id, SubcoAccess);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. EditDocument Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// The AdhocAdd object is handed to the service by reference and is not read or altered
        /// here.
        /// </summary>
        public static async Task<string> AddMiscellaneous(AdhocAdd MiscellaneousToAdd)
        {
            try
            {
                return await DocumentService.AddMiscellaneous(MiscellaneousToAdd);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. AddMiscellaneous Function:\n" + ex);
                throw;

            }
        }

        /// <summary>
        /// Accepts any object. No type check happens at this layer, so a wrong payload surfaces
        /// only as a service exception, which is logged and rethrown.
        /// </summary>
        public static async Task<string> UploadDocument(object obj)
        {
            try
            {
                return await DocumentService.UploadDocument(obj);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. UploadDocument Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// Downloads by document version id, not by document id, so callers pass the version they
        /// want.
        /// </summary>
        public static async Task<DownloadDocumentObj> DownloadDocument(int SR_Document_Version_ID)
        {
            try
            {
                return await DocumentService.DownloadDocument(SR_Document_Version_ID);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. DownloadDocument Function:\n" + ex);
                throw;
            }
        }

        /// <summary>
        /// Pages history with the same start and maximum row arguments as the info listings, passed
        /// through unchecked.
        /// </summary>
        public static async Task<List<SR_Document_History_Entity>> GetDocumentHistory(int documentId,
            int startRowIndex, int maximumRows)
        {
            try
            {
                return await DocumentService.GetDocumentHistory(documentId, startRowIndex, maximumRows);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. GetDocumentHistory Function:\n" + ex);
                throw;
            }
        }

        public static async Task<string> SendToSubco(SendDocumentToSubcoDTO docDTO)
        {
            try
            {
                return await DocumentService.SendToSubco(docDTO);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. SendToSubco Function:\n" + ex);
                throw;

            }
        }

        /// <summary>
        /// The history count comes back as a string, unlike ReadWODocumentsCount, so callers parse
        /// it themselves.
        /// </summary>
        public static async Task<string> GetDocumentHistoryCount(int documentId)
        {
            try
            {
                return await DocumentService.GetDocumentHistoryCount(documentId);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. GetDocumentHistoryCount Function:\n" + ex);
                throw;

            }
        }


        /// <summary>
        /// Deletes by version id and returns the service's string reply unchanged.
        /// </summary>
        public static async Task<string> DeleteDocumentVersion(int Sr_Doc_Version_Id)
        {
            try
            {
                return await DocumentService.DeleteDocumentVersion(Sr_Doc_Version_Id);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Error in ReadDocumentsListing. DeleteDocumentVersion Function:\n" + ex);
                throw;
            }
        }
    }
}
