/*
 * Hands out data stores bound to one of two SQLite connections, one tied to the signed-in user and
 * one that does not depend on the user. Each Get call builds a new store and passes it through
 * Init, which gives the store its connection and creates the table for its type. Each connection
 * is opened under a lock on first use and then reused. Reset drops only the user connection, so
 * the next request opens one for whatever user id is current at that time.
 */
using System.IO;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Services
{
    public class DataStoreFactory : IDataStoreFactory
    {
        /// <summary>
        /// Static, so every factory instance shares this lock, even though the connections it
        /// guards belong to each instance.
        /// </summary>
        private static object _syncRoot = new object();
        private static IMvxLog _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>()
                                        .GetLogFor<DataStoreFactory>();

        public static string DatabaseName => "viewer";
        public static string DatabaseExtension => ".data.sqlite3";

        private SQLite.SQLiteConnection _connection;
        private SQLite.SQLiteConnection _userIrrelevantConnection;

        /// <summary>
        /// The user-irrelevant connection is kept, because its path does not depend on the user id.
        /// </summary>
        public void Reset()
            => _connection = null;

        /// <summary>
        /// The store is created without a connection; Init then supplies the connection and creates
        /// the table for T.
        /// </summary>
        public IDataStore<T> Get<T>() where T : Entity, new()
            => Init(new SqliteDataStore<T>(null), UserConnection);

        public T GetDataStore<T>() where T : IDataStore, new()
            => Init(new T(), UserConnection);

        public IDataStore<T> GetUserIrrelevant<T>() where T : Entity, new()
            => Init(new SqliteDataStore<T>(null), UserIrrelevantConnection);

        public T GetUserIrrelevantDataStore<T>() where T : IDataStore, new()
            => Init(new T(), UserIrrelevantConnection);

        private SQLite.SQLiteConnection UserConnection
        {
            get
            {
                EnsureConnection();
                return _connection;
            }
        }

        private SQLite.SQLiteConnection UserIrrelevantConnection
        {
            get
            {
                EnsureUserIrrelevantConnection();
                return _userIrrelevantConnection;
            }
        }

        private static TStore Init<TStore>(TStore store, SQLite.SQLiteConnection connection)
            where TStore : IDataStore
        {
            store.Init(connection);
            return store;
        }

        private void EnsureUserIrrelevantConnection()
        {
            if (_userIrrelevantConnection != null)
                return;
            lock (_syncRoot)
            {
                // Checked again inside the lock, so two threads that both passed the first check
                // open only one connection.
                if (_userIrrelevantConnection != null)
                    return;

                var storePath = Mvx.IoCProvider.Resolve<IDataFolder>()
                    .GetUserIrrelevantDataPath();
                var dbPath = Path.Combine(storePath, DatabaseName + DatabaseExtension);
                _userIrrelevantConnection = new SQLite.SQLiteConnection(dbPath);

                _log.Debug("DataStore connected to {dbPath}", dbPath);
            }
        }

        private void EnsureConnection()
        {
            if (_connection != null)
                return;
            lock (_syncRoot)
            {
                if (_connection != null)
                    return;

                var indentityService = Mvx.IoCProvider.Resolve<IIdentityService>();
                // Without a user id there is no database file to choose, so the call throws
                // instead of opening a connection.
                if (!indentityService.UserId.HasValue)
                    throw new DataStoreException(
                        $"User id is required to obtain database connection");

                var dbFileName = DatabaseName;
                // The user-irrelevant id keeps the plain database name.
                if (indentityService.UserId != UserIrrelevant.UserId)
                    dbFileName = $"_{indentityService.UserId}";

                var storePath = Mvx.IoCProvider.Resolve<IDataFolder>()
                    .GetUserIrrelevantDataPath();
                var dbPath = Path.Combine(storePath, dbFileName + DatabaseExtension);
                _connection = new SQLite.SQLiteConnection(dbPath);

                _log.Debug("DataStore connected to {dbPath}", dbPath);
            }
        }
    }
}
