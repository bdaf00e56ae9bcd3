using System.IO;
using BelvaRo.DependencyServices.ReadFile;
using Environment = Android.OS.Environment;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.ReadFile.LoadFile_Android))]

namespace BelvaRo.Droid.DependencyService.ReadFile
{
    /// <summary>Reads a file on the device.</summary>
    public class LoadFile_Android : ILoadFile
    {
        /// <summary>The bytes of the file: a path, or a name under the Downloads folder; a missing file throws.</summary>
        public byte[] LoadFile(string FileName)
        {
            return File.ReadAllBytes(Find(FileName) ?? FileName);
        }

        /// <summary>The file's full path: as given, or under Downloads (or the app's documents there); null if none.</summary>
        internal static string Find(string name)
        {
            var downloads = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).ToString();
            foreach (var path in new[] { name, Path.Combine(downloads, name), Path.Combine(downloads, "ATLAS-GARRALIA-DOCs", name) })
            {
                if (File.Exists(path))
                {
                    return Path.GetFullPath(path);
                }
            }
            return null;
        }
    }
}
