/*
 * Hands document downloads to the Android DownloadService. Each request is a DocumentDownloadInfo,
 * sent as JSON in the intent that starts the service. The single-id method and the
 * whole-work-order method both end in DownloadFile(info). Saving bytes runs synchronously on the
 * calling thread in a new DownloadService and returns an already completed task. DownloadWO_Files
 * first asks the server for the work order's documents, then starts one service request for each
 * document.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Util;
using BelvaRo.DependencyServices.Download;
using BelvaRo.MvvM.Models.Document;
using BelvaRo.ServiceManager;
using Newtonsoft.Json;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.Document.DownloadDocument_Android))]

namespace BelvaRo.Droid.DependencyService.Document
{
    /// <summary>
    /// Documents to the device: downloads run in DownloadService, files are saved under the
    /// device's Downloads folder.
    /// </summary>
    public class DownloadDocument_Android : IDownload
    {
        public Task<string> SaveFile(string filename, byte[] imageData)
        {
            return Task.FromResult(new DownloadService().SaveFile(filename, imageData));
        }

        public void DownloadFile(int SR_Document_Version_ID)
        {
            // Only the version id is set, and every other field keeps its default, so for example
            // NotifyNum is 0.
            DownloadFile(new DocumentDownloadInfo { SR_Document_Version_ID = SR_Document_Version_ID });
        }

        public void DownloadFile(DocumentDownloadInfo info)
        {
            var context = Application.Context;
            var intent = new Intent(context, typeof(DownloadService));
            // The whole request travels as a single JSON string under the DocumentDownloadInfo
            // extra key.
            intent.PutExtra("DocumentDownloadInfo", JsonConvert.SerializeObject(info));
            context.StartService(intent);
        }

        /// <summary>Downloads every document version of the work order, one DownloadService job each.</summary>
        public async void DownloadWO_Files(int PWO_ID)
        {
            // As an async void method this gives the caller no task to await, so any failure is
            // caught and logged here rather than passed on.
            try
            {
                var random = new Random();
                // A null answer from the server is treated as an empty list, so no download
                // starts.
                foreach (var document in await DocumentServiceManager.GetWODocumentInfo(PWO_ID, 0, 0, 1000) ?? new System.Collections.Generic.List<DocumentInfo>())
                {
                    // Each job gets a random notification number from 0 to 999.
                    DownloadFile(new DocumentDownloadInfo
                    {
                        NotifyNum = random.Next(1000),
                        SR_Document_Id = document.SR_Document_Id,
                        SR_Document_Version_ID = document.SR_Document_Version_ID,
                        version = document.Version,
                        Document_Name = document.File_Name,
                        FileSize = document.FileSize
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Debug("DownloadDocument_Android", "Work order files not downloaded: " + ex.Message);
            }
        }
    }
}
