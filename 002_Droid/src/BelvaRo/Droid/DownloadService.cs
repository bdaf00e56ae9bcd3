/*
 * Runs as an Android intent service that downloads one document version, saves it under a name
 * built from the server file name and an optional reference, records it in the local SQLite
 * download table and posts a local notification. OnHandleIntent reads a JSON payload from the
 * intent extra and blocks on the download and save tasks. The literal string "failure" returned by
 * the saver is the only error signal it checks. SaveFile follows the same convention and returns
 * either the written path or "failure".
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using BelvaRo.DL.SQLite.Tables;
using BelvaRo.DL.SQLite.Connection;
using Java.IO;
using File = Java.IO.File;
using Environment = Android.OS.Environment;
using Android.Support.V4.Content;
using BelvaRo.ServiceManager;
using BelvaRo.OfflineManager;
using BelvaRo.Droid.DependencyService.Document;
using BelvaRo.Droid.DependencyService.Notification;
using BelvaRo.Helpers;
using Newtonsoft.Json;
using BelvaRo.MvvM.Models.Document;

namespace BelvaRo.Droid
{
    [Service]
    public class DownloadService : IntentService
    {
        /// <summary>
        /// Waits for the download and the save, so the service's work ends only when the document
        /// is stored.
        /// </summary>
        protected override void OnHandleIntent(Intent intent)
        {
            // The request arrives as a JSON string under the extra key "DocumentDownloadInfo".
            var Info = JsonConvert.DeserializeObject<DocumentDownloadInfo>(intent.GetStringExtra("DocumentDownloadInfo"));

            // A version id of zero or below skips all work, with no notification, though the extra
            // is still removed at the end.
            if (Info.SR_Document_Version_ID > 0)
            {
                // Result blocks this worker thread until the download finishes; a null model ends
                // the work without any notification.
                var model = DocumentServiceManager.DownloadDocument(Info.SR_Document_Version_ID).Result;
                DocumentDwonloadTableRepository _DocumentDwonloadTableRepository = new DocumentDwonloadTableRepository();
                if (model != null)
                {
                    string DownloadPath = string.Empty;
                    string filename_mob = string.Empty;
                    string FileExtension = string.Empty;

                    // The name is split so the reference suffix lands before the extension, e.g.
                    // "plan.pdf" with PWO_Ref "A#1/2" gives "plan" + "_A_1_2" + ".pdf" =
                    // "plan_A_1_2.pdf".
                    if (Path.HasExtension(model.file_name))
                    {
                        filename_mob = Path.GetFileNameWithoutExtension(model.file_name);
                        FileExtension = Path.GetExtension(model.file_name);
                    }
                    else
                    {
                        filename_mob = Path.GetFileName(model.file_name);
                    }
                    if (Info.PWO_Ref != null)
                    {
                        // '#', '/' and '\' become '_' so the reference cannot introduce path
                        // separators into the file name.
                        filename_mob += "_" + Info.PWO_Ref.Replace("#", "_").Replace("/", "_").Replace("\\", "_");
                    }

                    DownloadPath = new DownloadDocument_Android().SaveFile(filename_mob + FileExtension, model.document_stream).Result;
                    // Only a real path is recorded in the download table; the "failure" result
                    // leads to the failure notification instead.
                    if (DownloadPath != "failure")
                    {
                        _DocumentDwonloadTableRepository.insertData(new DocumentDwonloadTable
                        {
                            SR_Document_Id = Info.SR_Document_Id,
                            SR_Document_Version_ID = Info.SR_Document_Version_ID,
                            FilePath = DownloadPath,
                            version = Info.version,
                            FileSize = Info.FileSize,
                            Document_Name = Info.Document_Name
                        });

                        // The saved path is passed so the notification can refer to the file; the
                        // failure branch passes false in that position.
                        new Notification_Android().LocalNotification(TranslationHelper.Translate("AttachmentDownloadedSuccess"), Info.Document_Name, Info.NotifyNum, DownloadPath);
                    }
                    else
                    {
                        new Notification_Android().LocalNotification(TranslationHelper.Translate("AttachmentDownloadedFailuer"), Info.Document_Name, Info.NotifyNum, false);
                    }
                }
            }

            // The payload extra is removed whether or not the download succeeded.
            intent.RemoveExtra("DocumentDownloadInfo");
        }
        public string SaveFile(string filename, byte[] FileData)
        {
            // Files go into a fixed subfolder of the shared public Downloads directory.
            File externalFilesDir = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads);
            string NewpathToSave = externalFilesDir.ToString() + "/ATLAS-GARRALIA-DOCs";
            string targetPath = System.IO.Path.Combine(NewpathToSave, filename);
            try
            {
                File filePath = new File(NewpathToSave);
                var success = true;
                if (!filePath.Exists())
                {
                    // Mkdir creates only the last folder level; if it returns false, success stays
                    // false and nothing is written.
                    success = filePath.Mkdir();
                }
                // Both paths are resolved to full form and compared against the folder plus a
                // trailing "/". A name like "../x" that resolves outside the folder, or a sibling
                // folder whose name merely starts with the same text, fails the check and yields
                // "failure".
                string baseDirFull = System.IO.Path.GetFullPath(NewpathToSave).TrimEnd('/') + "/";
                bool insideBase = System.IO.Path.GetFullPath(targetPath).StartsWith(baseDirFull, System.StringComparison.Ordinal);
                if (success && insideBase)
                {
                    System.IO.File.WriteAllBytes(targetPath, FileData);
                }
                else
                {
                    targetPath = "failure";
                }

            }
            catch (System.Exception ex)
            {
                // Any exception is logged to the console and turned into the same "failure" result
                // the caller checks for.
                System.Console.WriteLine(ex.ToString());
                targetPath = "failure";
            }
            return targetPath;
        }
    }
}
