using SQLite;

namespace BelvaRo.DependencyServices.LocalDB
{
    /// <summary>
    /// SQ lite.
    /// </summary>
    public interface ISQLite
    {
        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <returns>The connection.</returns>
		SQLiteConnection GetConnection();
    }
}
