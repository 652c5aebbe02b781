/*
 * Contracts for data stores over SQLite: IDataStore only receives a SQLiteConnection through Init,
 * and IDataStore<T> adds asynchronous lookups by id or expression, adds, updates, deletes and
 * transactions for items of T.
 */
using System;
 using System.Collections.Generic;
 using System.Linq.Expressions;
 using System.Threading.Tasks;
using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
{
    public interface IDataStore
    {
        void Init(SQLiteConnection connection);
    }

     public interface IDataStore<T> : IDataStore
     {
         Task<T> GetFirstItemAsync(Expression<Func<T, bool>> predicate, bool includeDeleted = false);

         Task<T> GetItemAsync(string id, bool includeDeleted = false);

         Task<IEnumerable<T>> GetItemsAsync(bool includeDeletd = false);

         Task<bool> Exists(Expression<Func<T, bool>> predicate, bool includeDeleted = false);

         Task<IEnumerable<T>> FindBy(Expression<Func<T, bool>> predicate, bool includeDeleted = false);

         Task<int> AddItemAsync(T item);

         Task<int> AddOrUpdateItemAsync(T item, bool isSynced = false);

         Task<int> UpdateAllAsync(IEnumerable<T> items, bool runInTransaction);

         Task<int> UpdateItemAsync(T item);

         /// <summary>
         /// The default is softDelete true; the reads take includeDeleted, false by default.
         /// </summary>
         Task<int> DeleteItemAsync(T item, bool softDelete = true);

         Task<bool> ExecuteInTransaction(Action action);

         Task<int> DeleteAllCompletely();
     }
}
