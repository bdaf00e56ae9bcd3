using BelvaRo.DL.SQLite.Connection;
using BelvaRo.DL.SQLite.interfaces;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelvaRo.DL.SQLite
{
	/// <summary>
	/// SQLite table operation.
	/// </summary>
	public class SQLiteTableOperation<T> : ISQLiteTableOperation<T> where T : new() 
	{
		/// <summary>
		/// The connection shared by every table type, so it serialises writes across all of them.
		/// </summary>
		private object locker { get { return database; } }
		private SQLiteConnection database;


		/// <summary>
		/// Initializes a new instance of the <see cref="BelvaRo.DL.SQLite.SQLiteTableOperation`1"/> class.
		/// </summary>
		public SQLiteTableOperation()
		{
			// All instances share the single connection owned by AtlasOfflineDB.
			AtlasOfflineDB AtlasDB = AtlasOfflineDB.getInstance ();
			database = AtlasDB.getDatabase ();
		}

		/// <summary>
		/// Insert data to the specified data.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="data">Data.</param>
		public int insertData (T data)
		{
			try{
				lock (locker) {
					// last_insert_rowid is read under the same lock so no other insert on the
					// shared connection can change it in between.
					if (database.Insert (data) > 0) {
						return database.ExecuteScalar<int> ("SELECT last_insert_rowid();");
					} else {
						return 0;
					}
				}
			}catch(SQLiteException ex){
				// SQLite errors are turned into -1 instead of being thrown.
				return -1;
			}
		}

		/// <summary>
		/// Insert data to the specified data.
		/// </summary>
		/// <returns>The data.</returns>
		/// <param name="data">Data.</param>
		public Task<int> insertDataAsync (T data)
		{
			return Task.Run (() => {
				return insertData (data);
			});
		}

		/// <summary>
		/// Inserts all data async.
		/// </summary>
		/// <returns>The all data async.</returns>
		/// <param name="data">Data.</param>
		public Task<int> insertAllDataAsync (List<T> data)
		{
			return Task.Run (() => {
				try{
				lock (locker) {
					// InsertAll runs in one transaction, so a failure rolls back the whole list
					// and yields -1.
					return database.InsertAll(data,true);
				}
				}catch(SQLiteException ex){
					return -1;
				}
			});
		}

		/// <summary>
		/// Deletes the data async.
		/// </summary>
		/// <returns>The data async.</returns>
		/// <param name="data">Data.</param>
		public Task<int> deleteDataAsync (T data)
		{
			return Task.Run (() => {
				try{
				lock (locker) {
					// A null item is treated as nothing to delete and returns 0 instead of
					// throwing.
					if (data == null) {
						return 0;
					}

					return database.Delete(data);
				}
				}catch(SQLiteException ex){
					return -1;
				}
			});
		}

		/// <summary>
		/// Deletes all data async.
		/// </summary>
		/// <returns>The all data async.</returns>
		/// <param name="data">Data.</param>
		public Task<int> deleteAllDataAsync (List<T> data)
		{
			return Task.Run (() => {
				try{
				lock (locker) {
					foreach (var item in data) {
						database.Delete(item);
					}
					// Returns 1 regardless of how many rows were actually removed, including for
					// an empty list.
					return 1;
					
				}
				}catch(SQLiteException ex){
					return -1;
				}
			});
		}

		/// <summary>
		/// Edits the data async.
		/// </summary>
		/// <returns>The data async.</returns>
		/// <param name="data">Data.</param>
		public Task<int> editDataAsync(T data)
		{
			return Task.Run (() => {
				try{
					lock (locker) {
						return database.Update (data);
					}
				}catch(SQLiteException ex){
					return -1;
				}
			});
		}

		/// <summary>
		/// Searchs for all matched records.
		/// </summary>
		/// <returns>The for.</returns>
		/// <param name="expression">Expression.</param>
		public List<T> searchFor (Expression<Func<T, bool>> expression)
		{
			try {
				// Any exception, not only SQLite ones, results in null.
				return database.Table<T>().Where (expression).ToList ();
			} catch (Exception ex) {
				return null;
			}
		}

		/// <summary>
		/// Gets all data.
		/// </summary>
		/// <returns>The all.</returns>
		public List<T> GetAll ()
		{
			return database.Table<T> ().ToList ();
		}
        public void DeleteAll()
        {
            // Uses the class name as the table name, which matches the default table mapping.
            database.Execute("DELETE FROM " + typeof(T).Name);
        }
        public T GetFirstOrDefault()
        {
            return database.Table<T>().FirstOrDefault();
            
        }
        public void Dispose()
        {
        }
    }
}
