using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    public class SqliteDataStore<T> : IDataStore<T> where T : Entity, new()
    {
        private SQLiteConnection _connection;
        private bool _initialized;
        private IMvxLog _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<SqliteDataStore<T>>();

        public SqliteDataStore(SQLiteConnection connection)
        {
            _connection = connection;
        }

        protected SqliteDataStore()
        {
        }

        /// <summary>
        /// A fresh query over the table on every access; needs a connection set first.
        /// </summary>
        protected TableQuery<T> Table => _connection.Table<T>();

        /// <summary>
        /// Sets the connection and creates the table for the type if it does not exist yet.
        /// </summary>
        public void Init(SQLiteConnection connection)
        {
            _connection = connection;
            _connection.CreateTable<T>();
        }

        /// <summary>
        /// The queries run synchronously on the connection; the results are only wrapped in tasks,
        /// so calls made inside ExecuteInTransaction belong to its transaction.
        /// </summary>
        protected TableQuery<T> Query(bool includeDeleted)
            => includeDeleted ? Table : Table.Where(t => !t.IsDeleted);

        public Task<T> GetFirstItemAsync(Expression<Func<T, bool>> predicate, bool includeDeleted = false)
            => Task.FromResult(Load(Query(includeDeleted).Where(predicate).Take(1)).FirstOrDefault());

        public Task<T> GetItemAsync(string id, bool includeDeleted = false)
            => Task.FromResult(Load(Query(includeDeleted).Where(t => t.Id == id)).FirstOrDefault());

        public Task<T> GetItemAsync(string id)
            => GetItemAsync(id, false);

        public Task<IEnumerable<T>> GetItemsAsync(bool includeDeletd = false)
            => Task.FromResult<IEnumerable<T>>(Load(Query(includeDeletd)));

        public Task<IEnumerable<T>> GetItemsAsync()
            => GetItemsAsync(false);

        public Task<bool> Exists(Expression<Func<T, bool>> predicate, bool includeDeleted = false)
            => Task.FromResult(Query(includeDeleted).Where(predicate).Count() > 0);

        public Task<IEnumerable<T>> FindBy(Expression<Func<T, bool>> predicate, bool includeDeleted = false)
            => Task.FromResult<IEnumerable<T>>(Load(Query(includeDeleted).Where(predicate)));

        public Task<int> AddItemAsync(T item)
        {
            Stamp(item);
            OnSaving(item);
            return Task.FromResult(_connection.Insert(item));
        }

        /// <summary>
        /// A synced item keeps the times of the server copy.
        /// </summary>
        public Task<int> AddOrUpdateItemAsync(T item, bool isSynced = false)
        {
            if (!isSynced)
                Stamp(item);
            OnSaving(item);
            item.IsSynced = isSynced;
            return Task.FromResult(_connection.InsertOrReplace(item));
        }

        public Task<int> AddOrUpdateItemAsync(T item)
            => AddOrUpdateItemAsync(item, false);

        public Task<int> UpdateAllAsync(IEnumerable<T> items, bool runInTransaction)
        {
            var list = items.ToList();
            list.ForEach(Stamp);
            list.ForEach(OnSaving);
            return Task.FromResult(_connection.UpdateAll(list, runInTransaction));
        }

        public Task<int> UpdateItemAsync(T item)
        {
            Stamp(item);
            OnSaving(item);
            return Task.FromResult(_connection.Update(item));
        }

        public Task<int> DeleteItemAsync(T item, bool softDelete = true)
        {
            if (!softDelete)
                return Task.FromResult(_connection.Delete(item));

            item.IsDeleted = true;
            return UpdateItemAsync(item);
        }

        public Task<int> DeleteItemAsync(T item)
            => DeleteItemAsync(item, true);

        /// <summary>
        /// Runs the action in one transaction; when it throws, everything it wrote is rolled back
        /// and false is returned.
        /// </summary>
        public Task<bool> ExecuteInTransaction(Action action)
        {
            try
            {
                _connection.RunInTransaction(action);
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                _log.ErrorException("Transaction on {table} rolled back", ex, typeof(T).Name);
                return Task.FromResult(false);
            }
        }

        public Task<int> DeleteAllCompletely()
            => Task.FromResult(_connection.DeleteAll<T>());

        /// <summary>
        /// Rows that stand for one thing, such as the pages of another install pulled beside the
        /// local one, are joined: the row kept (the one not pushed yet, else the oldest) takes what
        /// each other row adds, and the others are deleted; both changes are pushed with the next sync.
        /// </summary>
        protected async Task<T> Join(IList<T> rows, Action<T, T> add)
        {
            var kept = rows.OrderBy(row => row.IsSynced).ThenBy(row => row.CreatedAt).ThenBy(row => row.Id).FirstOrDefault();
            if (rows.Count < 2)
                return kept;
            foreach (var row in rows)
                OnLoaded(row);
            foreach (var other in rows.Where(row => row != kept))
            {
                add(kept, other);
                other.IsDeleted = true;
                await AddOrUpdateItemAsync(other);
            }
            await AddOrUpdateItemAsync(kept);
            return kept;
        }

        /// <summary>
        /// Called before each write and after each read, for columns kept in step with properties
        /// that SQLite-net ignores.
        /// </summary>
        protected virtual void OnSaving(T item)
        {
        }

        protected virtual void OnLoaded(T item)
        {
        }

        private List<T> Load(TableQuery<T> query)
        {
            var items = query.ToList();
            items.ForEach(OnLoaded);
            return items;
        }

        /// <summary>
        /// A new row gets its creation time; every write sets the update time.
        /// </summary>
        private void Stamp(T item)
        {
            var now = DateTime.UtcNow;
            if (item.CreatedAt == default(DateTime))
                item.CreatedAt = now;
            item.UpdatedAt = now;
        }
    }
}
