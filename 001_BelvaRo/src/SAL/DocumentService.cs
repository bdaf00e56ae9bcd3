/*
 * Client for the document routes on the server. It covers work-order document lists and counts,
 * paged document and history lists, ad hoc and lookup lists, edits, uploads, downloads,
 * SendToSubco and version deletion. Each call builds a PostDataObject holding a route, a method
 * type and either a query string or a payload object. It then awaits ReadDataPostAsync on a
 * RestClient typed to the expected reply, passing the current user's token. The only shared state
 * is Authentication.CurrentUser, which supplies the token and, in some calls, the login id. One
 * method returns a fixed in-memory list instead of calling the server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using BelvaRo.Helpers.RestClient;
using BelvaRo.MvvM.Models.Document;
using System.Threading.Tasks;

namespace BelvaRo.SAL
{
    public class DocumentService
    {
        /// <summary>
        /// A null argument becomes an empty value, because concatenating a null int? yields an
        /// empty string. For example, pwoId 10 with every other argument null gives
        /// woId=10&amp;masterMissionId=&amp;siteId=&amp;Doc_Scope_Id=&amp;group_Id=&amp;is_Applicable=.
        /// </summary>
        public static async Task<List<DocumentPlaceholderModel>> GetWoDocuments(int? pwoId, int? masterMissionId, int? siteId, int? Doc_Scope_Id, int? group_Id, int? is_Applicable)
        {
          RestClient<List<DocumentPlaceholderModel>> client = new RestClient<List<DocumentPlaceholderModel>>();
          string parmList = "woId=" + pwoId + "&masterMissionId=" + masterMissionId + "&siteId=" + siteId + "&Doc_Scope_Id=" + Doc_Scope_Id + "&group_Id=" + group_Id + "&is_Applicable=" + is_Applicable;
          PostDataObject postData = new PostDataObject
          {
              callBackMethod = "/GARRALIADocuments/ReadWODocuments/",
              methodType = "Get",
             @params = parmList
          };
          return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Takes the same six filters and builds the same query string as GetWoDocuments, so the
        /// same values give the count that matches that list. The reply is read as a bare int.
        /// </summary>
        public static async Task<int> ReadWODocumentsCount(int? pwoId, int? masterMissionId, int? siteId, int? Doc_Scope_Id, int? group_Id, int? is_Applicable)
        {
          RestClient<int> client = new RestClient<int>();
          string parmList = "woId=" + pwoId + "&masterMissionId=" + masterMissionId + "&siteId=" + siteId + "&Doc_Scope_Id=" + Doc_Scope_Id + "&group_Id=" + group_Id + "&is_Applicable=" + is_Applicable;
          PostDataObject postData = new PostDataObject
          {
              callBackMethod = "/GARRALIADocuments/ReadWODocumentsCount/",
              methodType = "Get",
              @params = parmList
          };
          return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Sends no request. A thread-pool task builds the same five fixed entries on every call,
        /// which differ only in version, and the arguments play no part in the result.
        /// </summary>
        public static async Task<List<DocumentPlaceholderModel>> GetWoDocumentsLocal(int pwoId, int ComapnyId)
        {
            return await Task<List<DocumentPlaceholderModel>>.Run(() => 
                {
                  return new List<DocumentPlaceholderModel>() {
                      new DocumentPlaceholderModel(){SR_Document_Ref = "GER-5002523-052016#4870", SR_Doc_Category_Name = "Other", SR_Doc_Type_Name = "mecilnus", version=1},
                      new DocumentPlaceholderModel(){SR_Document_Ref = "GER-5002523-052016#4870", SR_Doc_Category_Name = "Other", SR_Doc_Type_Name = "mecilnus", version=5},
                      new DocumentPlaceholderModel(){SR_Document_Ref = "GER-5002523-052016#4870", SR_Doc_Category_Name = "Other", SR_Doc_Type_Name = "mecilnus", version=4},
                      new DocumentPlaceholderModel(){SR_Document_Ref = "GER-5002523-052016#4870", SR_Doc_Category_Name = "Other", SR_Doc_Type_Name = "mecilnus", version=0},
                      new DocumentPlaceholderModel(){SR_Document_Ref = "GER-5002523-052016#4870", SR_Doc_Category_Name = "Other", SR_Doc_Type_Name = "mecilnus", version=0}
                  };
                });
        }

        /// <summary>
        /// The paging values are forwarded unchanged as startRowIndex and maximumRows next to the
        /// document and group ids. Any slicing is done by the server, not here.
        /// </summary>
        public static async Task<List<DocumentInfo>> GetDocumentInfo(int documentId, int GroupId,int startRowIndex, int maximumRows)
        {
          RestClient<List<DocumentInfo>> client = new RestClient<List<DocumentInfo>>();
          PostDataObject postData = new PostDataObject
          {
              callBackMethod = "/GARRALIADocuments/GetDocumentInfo/",
              methodType = "Get",
              @params = "documentId=" + documentId + "&groupId=" + GroupId + "&startRowIndex=" + startRowIndex + "&maximumRows=" + maximumRows
          };
          return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// Uses the same paging parameters as GetDocumentInfo but is keyed by work order (pwoId)
        /// instead of by a single document.
        /// </summary>
        public static async Task<List<DocumentInfo>> GetWODocumentInfo(int PWO_ID,int GroupId, int startRowIndex, int maximumRows)
        {
          RestClient<List<DocumentInfo>> client = new RestClient<List<DocumentInfo>>();
          PostDataObject postData = new PostDataObject
          {
              callBackMethod = "/GARRALIADocuments/GetWODocumentInfo/",
              methodType = "Get",
              @params = "pwoId=" + PWO_ID + "&groupId=" + GroupId + "&startRowIndex=" + startRowIndex + "&maximumRows=" + maximumRows
          };
          // The catch rethrows with a bare throw, which keeps the original stack trace. Callers
          // therefore see the same exception they would get without the try block.
          try 
          {
              return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
          }
          catch (Exception) 
          {
              throw;
          }
        }


        /// <summary>
        /// CountryId is the only filter. Unlike the CountryService calls, it comes from the caller
        /// and not from the current user.
        /// </summary>
        public static async Task<List<AddhocInfo>> GetAdHocInfo(int CountryId)
        {
            RestClient<List<AddhocInfo>> client = new RestClient<List<AddhocInfo>>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/GetAdHocInfo/",
                methodType = "Get",
                @params = "countryId=" + CountryId
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// The id arrives as a string and is appended as is under the key CountryID.
        /// </summary>
        public static async Task<List<DocumentType>> GetDocumentType(string CountryId)
        {
            RestClient<List<DocumentType>> client = new RestClient<List<DocumentType>>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/GetDocumentType/",
                methodType = "Get",
                @params = "CountryID=" + CountryId
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// Lists the categories for one document type id, appended as is under the key
        /// SR_Doc_Type_Id.
        /// </summary>
        public static async Task<List<DocumentCategory>> GetDocumentCategory(string SR_Doc_Type_Id)
        {
            RestClient<List<DocumentCategory>> client = new RestClient<List<DocumentCategory>>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/GetDocumentCategory/",
                methodType = "Get",
                @params = "SR_Doc_Type_Id=" + SR_Doc_Type_Id
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }
        /// <summary>
        /// Uses the POST method type but still sends its three values in the query string rather
        /// than as a payload object. The reply is read as a string.
        /// </summary>
        public static async Task<string> EditDocument(string SR_Document_ID, string SR_Doc_Category_Id,string SubcoAccess)
        {
            RestClient<string> client = new RestClient<string>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/EditDocument/",
                methodType = "POST",
                @params = "SR_Document_ID=" + SR_Document_ID + "&SR_Doc_Category_Id=" + SR_Doc_Category_Id + "&SubcoAccess=" + SubcoAccess
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Flattens the AdhocAdd into a query string through GetMiscellaneousParams and posts it.
        /// That helper dereferences the model, so a null argument throws before any request is
        /// made.
        /// </summary>
        public static async Task<string> AddMiscellaneous(AdhocAdd MiscellaneousToAdd)
        {
            RestClient<string> client = new RestClient<string>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/AddNewAdHoc/",
                methodType = "Post",
                @params = GetMiscellaneousParams(MiscellaneousToAdd) ?? ""
            };

            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        public static async Task<string> UploadDocument(object obj)
        {
            RestClient<string> client = new RestClient<string>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/UploadDocument/",
                methodType = "Post",
                @params = "",
                @object = obj
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Takes a version id, not a document id, so it fetches one specific stored version.
        /// </summary>
        public static async Task<DownloadDocumentObj> DownloadDocument(int SR_Document_Version_ID)
        {
          RestClient<DownloadDocumentObj> client = new RestClient<DownloadDocumentObj>();
          PostDataObject postData = new PostDataObject
          {
              callBackMethod = "/GARRALIADocuments/DownloadDocument/",
              methodType = "Get",
              @params = "id=" + SR_Document_Version_ID
          };
          return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Returns paged history for one document. The matching total comes from
        /// GetDocumentHistoryCount.
        /// </summary>
        public static async Task<List<SR_Document_History_Entity>> GetDocumentHistory(int documentId, int startRowIndex, int maximumRows)
        {
            RestClient<List<SR_Document_History_Entity>> client = new RestClient<List<SR_Document_History_Entity>>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/GetAllDocumentHistory",
                methodType = "Get",
                @params = "documentId=" + documentId + "&startRowIndex=" + startRowIndex + "&maximumRows=" + maximumRows
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// The key here is Document_Id, not documentId as in GetDocumentHistory. The count comes
        /// back as a string, so callers must parse it themselves.
        /// </summary>
        public static async Task<string> GetDocumentHistoryCount(int documentId)
        {
            RestClient<string> client = new RestClient<string>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/GetAllDocumentHistoryCount",
                methodType = "Get",
                @params = "Document_Id=" + documentId
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        public static async Task<string> SendToSubco(SendDocumentToSubcoDTO docDTO)
        {
            RestClient<string> client = new RestClient<string>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/SendToSubco",
                methodType = "POST",
                @params = "",
                @object = docDTO
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// Records who deleted the version by sending the current user's id as Last_Update_Id. With
        /// version 42 and user 5 the query is Sr_Doc_Version_Id=42&amp;Last_Update_Id=5.
        /// </summary>
        public static async Task<string> DeleteDocumentVersion(int Sr_Doc_Version_Id)
        {
            RestClient<string> client = new RestClient<string>();
            PostDataObject postData = new PostDataObject
            {
                callBackMethod = "/GARRALIADocuments/DeleteDocumentVersion",
                methodType = "POST",
                @params = string.Format("Sr_Doc_Version_Id={0}&Last_Update_Id={1}", Sr_Doc_Version_Id, Authentication.CurrentUser.UserId)
            };
            return await client.ReadDataPostAsync(postData, Authentication.CurrentUser.GetToken());
        }

        /// <summary>
        /// The free-text name is URL escaped; the date is written with the invariant
        /// culture's slashes.
        /// </summary>
        private static string GetMiscellaneousParams(AdhocAdd miscellaneousToAdd)
        {
            // Keys are written in a fixed order ending with loginId, which comes from the current
            // user rather than from the model. In the date pattern MM is the month and mm would be
            // minutes, so editing that pattern can silently swap them.
            return "pWoId=" + miscellaneousToAdd.pWoId
                + "&sRDocName=" + WebUtility.UrlEncode(miscellaneousToAdd.sRDocName)
                + "&sRDocScopeId=" + miscellaneousToAdd.sRDocScopeId
                + "&sRDocCategoryId=" + miscellaneousToAdd.sRDocCategoryId
                + "&Owner=" + miscellaneousToAdd.Owner
                + "&languageId=" + miscellaneousToAdd.languageId
                + "&lastUpdateId=" + miscellaneousToAdd.lastUpdateId
                + "&lastUpdateDate=" + miscellaneousToAdd.lastUpdateDate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture)
                + "&creatorId=" + miscellaneousToAdd.creatorId
                + "&groupId=" + miscellaneousToAdd.groupId
                + "&accessGroup=" + miscellaneousToAdd.accessGroup
                + "&loginId=" + Authentication.CurrentUser.UserId;

        }
    }
}
