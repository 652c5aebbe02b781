/*
 * Gives out storage folders and makes sure they exist before returning them. The user-specific
 * path is built from the current profile's user id on each call, so it follows whichever user is
 * signed in at the time.
 */
using System.IO;
using MvvmCross;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public class DataFolder : IDataFolder
    {
        #region Private fields

        private readonly IFileStorage _fileStorage;
        private readonly IUserProfileManager _userProfileManager;
        /// <summary>
        /// Static, so folder creation is serialized across all DataFolder instances, not just
        /// within one.
        /// </summary>
        private static readonly object _syncRoot = new object();

        #endregion

        #region Constructors

        public DataFolder(IFileStorage fileStorage, IUserProfileManager userProfileManager)
        {
            _fileStorage = fileStorage;
            _userProfileManager = userProfileManager;
        }
       
        #endregion

        #region Public methods

        /// <summary>
        /// The folder of the signed-in user under the storage root; the root itself while no user
        /// is known.
        /// </summary>
        public string GetDataPath()
        {
            // A missing profile and an empty user id both fall back to the storage root. For a
            // user id of "42", the path is the root combined with "42".
            var userId = _userProfileManager.Profile?.UserId;
            var path = string.IsNullOrEmpty(userId)
                ? _fileStorage.IsolatedStoragePath
                : Path.Combine(_fileStorage.IsolatedStoragePath, userId);
            lock (_syncRoot)
                EnsurePathExists(path);
            return path;
        }

        public string GetUserIrrelevantDataPath()
        {
            var path = _fileStorage.IsolatedStoragePath;
            lock (_syncRoot)
                EnsurePathExists(path);
            return path;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Directory.CreateDirectory does nothing if the folder already exists, so calling this on
        /// every lookup is harmless.
        /// </summary>
        private void EnsurePathExists(string newPath)
        {
            Directory.CreateDirectory(newPath);
        } 

        #endregion
    }
}
