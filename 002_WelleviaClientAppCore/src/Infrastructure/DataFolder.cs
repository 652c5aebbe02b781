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
        /// This field is static, so one lock is shared by every DataFolder instance.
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

        #region Private methods

        private void EnsurePathExists(string newPath)
        {
            // CreateDirectory creates any missing parent folders and does nothing if the path
            // already exists.
            Directory.CreateDirectory(newPath);
        } 

        #endregion
    }
}
