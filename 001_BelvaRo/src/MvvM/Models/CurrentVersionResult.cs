/*
 * Holds a version-check reply: the version, two message texts and a download link.
 */
namespace BelvaRo.MvvM.Models
{
    public class CurrentVersionResult
    {
        public string Version { get; set; }
        public string ExceptionMessage { get; set; }
        public string Message { get; set; }
        public string DownloadLink { get; set; }
    }
}
