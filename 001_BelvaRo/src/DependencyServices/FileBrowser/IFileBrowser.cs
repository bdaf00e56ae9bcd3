namespace BelvaRo.DependencyServices.FileBrowser
{
    /// <summary>
    /// File browser interface.
    /// </summary>
    public interface IFileBrowser
    {
        /// <summary>
        /// Opens the dialog.
        /// </summary>
        void OpenDialog(); 
        /// <summary>
        /// Platform implementations open an existing local file by its full path.
        /// </summary>
        void Openfile(string filePath);


    }
}
