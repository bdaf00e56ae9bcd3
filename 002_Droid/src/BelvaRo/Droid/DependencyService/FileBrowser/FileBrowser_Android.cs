using System.IO;
using Acr.UserDialogs;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using BelvaRo.DependencyServices.FileBrowser;
using BelvaRo.Droid.DependencyService.ReadFile;
using Application = Android.App.Application;
using MessagingCenter = Xamarin.Forms.MessagingCenter;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.FileBrowser.FileBrowser_Android))]

namespace BelvaRo.Droid.DependencyService.FileBrowser
{
    /// <summary>
    /// Choosing a file on the device (its path is sent as "FileSelected") and opening one in the
    /// device's viewer.
    /// </summary>
    public class FileBrowser_Android : IFileBrowser
    {
        /// <summary>The device's file chooser: a path, or a name under the Downloads folder.</summary>
        public void OpenDialog()
        {
            PendingDialog chooser = null;
            chooser = new PendingDialog("Choose a file", "a file's path, or its name under Downloads", "Cancel", answer =>
            {
                var path = chooser.IsCancel(answer) ? null : LoadFile_Android.Find(answer);
                if (path != null)
                {
                    MessagingCenter.Send<object, string>(this, "FileSelected", path);
                }
            });
            UserDialogs.Queue(chooser);
        }

        /// <summary>Opens the file in the device's viewer; a file that is not there throws.</summary>
        public void Openfile(string filePath)
        {
            var file = new Java.IO.File(filePath);
            if (!file.Exists())
            {
                throw new FileNotFoundException("The file is not on the device", filePath);
            }
            Application.Context.StartActivity(ViewIntent(file));
        }

        /// <summary>
        /// An intent that shows the file in the device's viewer: through the app's FileProvider
        /// from Android 7 (N) on, where file:// URIs may no longer leave the app.
        /// </summary>
        internal static Intent ViewIntent(Java.IO.File file)
        {
            var context = Application.Context;
            var uri = Build.VERSION.SdkInt >= BuildVersionCodes.N
                ? FileProvider.GetUriForFile(context, context.PackageName + ".fileprovider", file)
                : Android.Net.Uri.FromFile(file);
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, MimeType(file.ToString()));
            intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
            return intent;
        }

        private static string MimeType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".txt": return "text/plain";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".xls": return "application/vnd.ms-excel";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case ".zip": return "application/zip";
                default: return "*/*";
            }
        }
    }
}
