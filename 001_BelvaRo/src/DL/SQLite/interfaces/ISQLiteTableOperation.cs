/*
 * Generic per-table contract that SQLiteTableOperation<T> implements, mixing a synchronous insert
 * and reads with Task-returning writes; that implementation reports a failed write as -1.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelvaRo.DL.SQLite.interfaces
{
	/// <summary>
	/// SQLite table operation interface.
	/// </summary>
	public interface ISQLiteTableOperation<T> : IDisposable
	{
		int insertData (T data);
		Task<int> insertDataAsync (T data);
		Task<int> insertAllDataAsync (List<T> data);
		Task<int> deleteDataAsync (T data);
		Task<int> editDataAsync (T data);
		List<T> searchFor (Expression<Func<T, bool>> expression);
		List<T> GetAll ();
	}
}
