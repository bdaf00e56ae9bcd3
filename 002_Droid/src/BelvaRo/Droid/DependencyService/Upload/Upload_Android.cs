/*
 * Both overloads hand the document to DocumentServiceManager.UploadDocument, one passing the
 * caller's object as is and the other building it from separate fields.
 */
using System.Threading.Tasks;
using BelvaRo.DependencyServices.Upload;
using BelvaRo.ServiceManager;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.Upload.Upload_Android))]

namespace BelvaRo.Droid.DependencyService.Upload
{
    /// <summary>Sends a document to the server.</summary>
    public class Upload_Android : IUpload
    {
        /// <summary>
        /// As an async void method this gives the caller no task, so the caller cannot await the
        /// upload or see whether it failed.
        /// </summary>
        public async void UploadFile(object _OBJ)
        {
            await DocumentServiceManager.UploadDocument(_OBJ);
        }

        public async Task UploadFile(int SR_Document_Id, int SR_Doc_Def_Id, int UserId, int version, string Edition, string Description, int PWO_ID, string FileName, string FullFilePath, byte[] fileBytes, int Scope)
        {
            // The anonymous object takes its property names from the parameters, for example
            // SR_Document_Id and fileBytes.
            await DocumentServiceManager.UploadDocument(new
            {
                SR_Document_Id,
                SR_Doc_Def_Id,
                UserId,
                version,
                Edition,
                Description,
                PWO_ID,
                FileName,
                FullFilePath,
                fileBytes,
                Scope
            });
        }
    }
}
