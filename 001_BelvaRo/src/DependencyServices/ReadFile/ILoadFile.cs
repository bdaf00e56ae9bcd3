namespace BelvaRo.DependencyServices.ReadFile
{
    /// <summary>
    /// Load file.
    /// </summary>
    public interface ILoadFile
    {
        /// <summary>
        /// Loads the file.
        /// </summary>
        /// <returns>The file.</returns>
        /// <param name="FileName">File name.</param>
        byte[] LoadFile(string FileName);
    }
}
