using System.Threading.Tasks;
using BelvaRo.MvvM.Models.Document;
namespace BelvaRo.DependencyServices.Download
{
    /// <summary>
    /// Download file interface.
    /// </summary>
    public interface IDownload
    {
        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <returns>The file.</returns>
        /// <param name="filename">Filename.</param>
        /// <param name="imageData">Image data.</param>
        Task<string> SaveFile(string filename, byte[] imageData);
        /// <summary>
        /// One overload takes a version id and the other takes a full info object; both return
        /// nothing, so completion must be reported another way.
        /// </summary>
        void DownloadFile(int SR_Document_Version_ID);
        void DownloadFile(DocumentDownloadInfo info);
        /// <summary>
        /// Downloads the files that belong to one work order, identified by PWO_ID.
        /// </summary>
        void DownloadWO_Files(int PWO_ID);
    }
}
