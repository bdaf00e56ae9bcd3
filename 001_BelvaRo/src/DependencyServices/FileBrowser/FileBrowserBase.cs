/*
 * Static entry points that pass file-dialog and file-open requests to the platform's IFileBrowser
 * service.
 */
using BelvaRo.Resx;
using System;
using Xamarin.Forms;

namespace BelvaRo.DependencyServices.FileBrowser
{

    public class FileBrowserBase
    {
        /// <summary>
        /// Opens the file dialog.
        /// </summary>
        public static void OpenFileDialog()
        {
            DependencyService.Get<IFileBrowser>().OpenDialog();
        }
        public static void Openfile(string filePath)
        {
            try
            {
                // If the platform service throws, the user sees the NotAvailable alert on
                // App.Master instead of the exception propagating; OpenFileDialog has no such
                // guard.
                DependencyService.Get<IFileBrowser>().Openfile(filePath);
            }
            catch (Exception ex)
            {
                App.Master.DisplayAlert(AppResources.ATLASMessage, AppResources.NotAvailable, AppResources.OK);
            }
        }
       
    }
}
