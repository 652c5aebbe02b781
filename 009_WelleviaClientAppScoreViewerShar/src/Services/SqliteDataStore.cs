using System.Linq.Expressions;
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
        private IMvxLog _log;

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
    }
}
