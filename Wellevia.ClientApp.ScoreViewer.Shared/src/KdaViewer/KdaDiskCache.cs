/*
 * Stores byte content in a SQLite table of KdaFile rows. Content is encrypted through the crypto
 * service before it is written and decrypted when it is read. Each key is stored under an id made
 * of the constructor's instrument version, an underscore and the key, so lookups, existence checks
 * and removals see only rows of that version. Writes run in the background and are tracked in a
 * list that FlushAsync waits on. The connection is opened and the table is created lazily on first
 * use, under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using MvvmCross;
using MvvmCross.Logging;

using Wellevia.ClientApp.ScoreViewer.Shared.Constants;
using Wellevia.ClientApp.ScoreViewer.Shared.Helpers;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

using SQLite;


namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer {
	public class KdaDiskCache : IScoreDiskCache {
        /// <summary>
        /// This lock is static, so connection setup is serialized across all instances, even though
        /// each instance keeps its own connection.
        /// </summary>
        static readonly object _syncObject = new object ();

        readonly ICryptoService _cryptoService;

        readonly IMvxLog _log;

        SQLiteAsyncConnection _connection;

        /// <summary>
        /// Holds pending background writes; finished ones are pruned each time a new write is
        /// queued.
        /// </summary>
        readonly List<Task> _writes = new List<Task> ();

        string _instrumentVersion;

        public KdaDiskCache (string instrumentVersion, ICryptoService cryptoService) {
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider> ().GetLogFor<KdaDiskCache> ();
            _instrumentVersion = instrumentVersion;
            _cryptoService = cryptoService;
        }


		public async Task<bool> AddFileAsync (string key, Stream stream, Action writeFinished = null) {
			byte[] bytes = null;

			try {
				// A stream that cannot seek is copied from its current position rather than from
				// the start.
				if (stream.CanSeek) {
					stream.Position = 0;
				}

				var content = new MemoryStream ();
				await stream.CopyToAsync (content);
				bytes = await _cryptoService.Encrypt (content.ToArray ());
			} catch (Exception e) {
				_log.Error ($"{nameof(AddFileAsync)} {e.Message}");
				return false;
			}

		    // Fire-and-forget: an exception thrown here is not observed, and writeFinished is then
		    // never invoked. FlushAsync waits for the write.
		    Queue (Task.Run (async () => {
		        // For example, version v2 and key abc give the id v2_abc.
		        var newId = $"{_instrumentVersion}_{key}";

		        _log.Trace ($"{nameof(AddFileAsync)} adding new entry with ID {newId}");

		        // Deleting first lets a repeated key replace its row, because a plain insert of an
		        // existing primary key fails.
		        await Connection.ExecuteAsync ($"DELETE FROM {nameof(KdaFile)} WHERE Id = ?", newId);
		        await Connection.InsertAsync(new KdaFile { Id = newId, Content = bytes });

		        _log.Trace ($"{nameof(AddFileAsync)} added new entry with ID {newId}");

		        writeFinished?.Invoke ();
		    }));

		    return true;
		}

		void Queue (Task write) {
			lock (_writes) {
				_writes.RemoveAll (pending => pending.IsCompleted);
				_writes.Add (write);
			}
		}

		public Task FlushAsync () {
			// Waits on a copy of the list taken under the lock, so writes queued afterwards are
			// not part of this wait.
			lock (_writes) {
				// A failed write ends the wait like one that landed.
				return Task.WhenAll (_writes.ToArray ()).ContinueWith (_ => { });
			}
		}

		/// <summary>
		/// Does nothing when the key already has an entry; the callback then runs at once.
		/// </summary>
		public async Task AddToSavingQueueIfNotExistsAsync (string key, byte[] bytes, Action writeFinished = null) {
			if (await ExistsAsync (key)) {
				writeFinished?.Invoke ();
				return;
			}

			await AddFileAsync (key, new MemoryStream (bytes), writeFinished);
		}

		public Task<Stream> TryGetStreamAsync (string key) =>
			GetFileAsync (key);

		public Task CloseAsync () =>
			Connection.CloseAsync ();

		Task IScoreDiskCache.RemoveAsync (string key) =>
			RemoveAsync (key);

		public async Task<bool> Cleanup (string instrumentVersion) {
			// Returns false without deleting anything when the version passed in equals this
			// instance's version.
			if (instrumentVersion == _instrumentVersion) {
				return false;
			}

			var prefix = $"{_instrumentVersion}_";
			// Deletes rows whose id starts with this instance's version prefix. substr is 1-based,
			// so for the prefix v2_ (length 3) it compares the first three characters of each id.
			var rowsChanged = await Connection.ExecuteAsync ($"DELETE FROM {nameof(KdaFile)} WHERE substr(Id, 1, ?) = ?", prefix.Length, prefix);

			return rowsChanged > 0;
		}

		/// <summary>
		/// Drops the whole table, including rows of every version.
		/// </summary>
		public Task CleanAsync () =>
            Connection.DropTableAsync<KdaFile> ();

		public async Task DeleteOldestAsync (int count) {
			// Orders by id text, so the rows removed are the lowest ids in string order, across
			// all versions; a count of zero removes nothing.
			var kdaFilesQuery = await Connection.Table<KdaFile>().OrderBy(kfile => kfile.Id).Take(count).ToListAsync();

			foreach (var kdaFile in kdaFilesQuery) {
				await Connection.DeleteAsync (kdaFile);
			}
		}

		public async Task<bool> ExistsAsync (string key) {
            var newId = $"{_instrumentVersion}_{key}";
		    var count = await Connection.ExecuteScalarAsync<int> ($"SELECT Count(Id) FROM {nameof(KdaFile)} WHERE Id = ?", newId);

		    return count > 0;
		}

		public async Task<int> GetCountAsync () =>
            await Connection.ExecuteScalarAsync<int> ($"SELECT Count(Id) FROM {nameof(KdaFile)}");

		public async Task<Stream> GetFileAsync (string key) {
            var newId = $"{_instrumentVersion}_{key}";

            KdaFile kdaFile = null;

            try {
                kdaFile = await Connection
                    .Table<KdaFile> ()
                    .FirstOrDefaultAsync (item => item.Id == newId);

                if (kdaFile is null) {
					_log.Trace ($"{nameof(GetFileAsync)} removing key {newId} (not found)");
                    await RemoveAsync (key);
					return null;
                }
            } catch (Exception e) {
                _log.Error ($"{nameof(GetFileAsync)} {e.Message}");

                _log.Trace ($"{nameof(GetFileAsync)} removing key {newId} (exception)");

                // On any read failure, the caller gets null and the entry is removed.
                await RemoveAsync (key);

                return null;
            }

            _log.Trace ($"{nameof(GetFileAsync)} found {newId}");

			// Decryption is outside the try block, so its failures reach the caller.
			return new MemoryStream (await _cryptoService.Decrypt (kdaFile.Content));
		}

		public async Task<string> GetFileLocationAsync (string key) {
			var newId = $"{_instrumentVersion}_{key}";
			string path;
			try {
				var kdaFile = await Connection
					.Table<KdaFile>()
					.FirstOrDefaultAsync(item => item.Id == newId);

				if (kdaFile is null) {
					_log.Trace($"{nameof(GetFileLocationAsync)} removing key {newId} (not found)");
					await RemoveAsync(key);
					return null;
				} else {
					byte[] concatenatedString = kdaFile.Content;
					// Only encrypted content yields a path, taken as the second part returned by
					// the crypto service. Other content returns null and keeps its row.
					if(_cryptoService.IsEncrypted(concatenatedString)) {
						(_,path) = await _cryptoService.GetPartsFromEncrypted2(concatenatedString);
						return path;
					}
				}
				return null;
			} catch (Exception e) {
				_log.Error($"{nameof(GetFileLocationAsync)} {e.Message}");
				_log.Trace($"{nameof(GetFileLocationAsync)} removing key {newId} (exception)");

				await RemoveAsync(key);

				return null;
			}
		}

		public async Task<bool> RemoveAsync (string key) {
            var newId = $"{_instrumentVersion}_{key}";

		    var rowsChanged = await Connection.ExecuteAsync ($"DELETE FROM {nameof(KdaFile)} WHERE Id = ?", newId);

		    _log.Trace ($"{nameof(RemoveAsync)}: Deleted key {newId}");

		    return rowsChanged > 0;
		}

        SQLiteAsyncConnection Connection {
            get {
                lock (_syncObject) {
                    if (_connection == null) {
                        // CreateTable runs synchronously, once per connection, and creates the
                        // table if it is missing.
                        _connection = new SQLiteAsyncConnection (Helper.ScoreDatabasePath);
                        _connection.GetConnection ().CreateTable<KdaFile> ();
                    }

                    return _connection;
                }
            }
        }
    }
}
