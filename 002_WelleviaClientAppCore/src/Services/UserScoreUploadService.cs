namespace Wellevia.ClientApp.Core.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Wellevia.ClientApp.Core.ApiClient;
    using Wellevia.ClientApp.Core.Infrastructure;

    using Wellevia.ClientApp.ScoreViewer.Shared.Models;

    public partial class UserScoreUploadService : IUserScoreUploadService
    {
        #region Private Fields

        private const string WelleviaBoundary = "---WELLEVIA";

        private const string PUTFileName = "file";

        private readonly IFileStorage _fileStorage;

        private readonly IUploadItemDataStore _dataStore;

        private readonly IPlatformInvoke<IUploadApi> _uploadPlatform;

        private readonly object _startLock;

        private bool _isRunning;

        private Task _uploadTask;

        private CancellationTokenSource _cancellationTokenSource;

        private string _currentlyUploadingDocumentId;

        #endregion Private Fields

        public UserScoreUploadService(IUploadItemDataStore dataStore, IFileStorage fileStorage, IPlatformInvoke<IUploadApi> uploadPlatform)
        {
            _dataStore = dataStore;
            _fileStorage = fileStorage;
            _uploadPlatform = uploadPlatform;
        }

        public event EventHandler<UploadItemDto> DocumentContentUploaded;

        #region Public Methods and Operators

        /// <summary>
        /// async void: callers cannot await completion, and an exception thrown after the first
        /// await is not returned to the caller.
        /// </summary>
        public async void StartUploadingQueuedTask(string userId)
        {
            var uploadItem = await _dataStore.GetOldestInQueue(userId);
            // An empty queue for this user ends the call with no change to the current upload.
            if (uploadItem == null)
            {
                return;
            }

            // A queued item for the document already in progress is dropped here and not
            // restarted; compared by DocumentId only.
            var isSameDocumentInProgress = uploadItem.DocumentId == _currentlyUploadingDocumentId;
            if (isSameDocumentInProgress)
            {
                return;
            }

            // Cancels the token source that was handed to the previous upload, then replaces it,
            // so only the newest upload keeps a live token; the old source is not disposed.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            await EnsureUserScoreUploaded(uploadItem, _cancellationTokenSource.Token);
        }

        #endregion Public Methods and Operators
    }
}
