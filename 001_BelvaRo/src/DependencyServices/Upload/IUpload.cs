using System.Threading.Tasks;

namespace BelvaRo.DependencyServices.Upload
{
    /// <summary>
    /// Upload file interface.
    /// </summary>
    public interface IUpload
    {
        /// <summary>
        /// Uploads the file.
        /// </summary>
        /// <param name="_OBJ">_OBJ.</param>        
        void UploadFile(object _OBJ);
        /// <summary>
        /// Uploads the bytes with their document metadata; FullFilePath and fileBytes both describe
        /// the same file.
        /// </summary>
        Task UploadFile(int SR_Document_Id, int SR_Doc_Def_Id, int UserId, int version, string Edition, string Description, int PWO_ID, string FileName, string FullFilePath, byte[] fileBytes, int Scope);
    }
}
