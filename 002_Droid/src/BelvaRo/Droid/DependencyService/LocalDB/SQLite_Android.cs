using System.IO;
using BelvaRo.DependencyServices.LocalDB;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(BelvaRo.Droid.DependencyService.LocalDB.SQLite_Android))]

namespace BelvaRo.Droid.DependencyService.LocalDB
{
    /// <summary>
    /// The offline database: one SQLite file in the app's private files folder, kept between starts.
    /// </summary>
    public class SQLite_Android : ISQLite
    {
        private const string DatabaseFileName = "BelvaRo.db3";

        public SQLiteConnection GetConnection()
        {
            var path = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, DatabaseFileName);
            return new SQLiteConnection(path);
        }
    }
}
