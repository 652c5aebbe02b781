/*
 * Keeps a stored queue of documents waiting to be uploaded and sends each queued file as multipart
 * form content. AddToUploadQueue saves or updates the queue entry and then calls
 * StartUploadingQueuedTask. That method takes the oldest unsent entry, cancels any earlier token
 * source and runs EnsureUserScoreUploaded. After a successful send, EnsureUserScoreUploaded marks
 * the entry uploaded, raises DocumentContentUploaded and starts again, so the queue keeps
 * draining. The running flag and the in-progress document id are shared state guarded by
 * _startLock, and CancelDocumentUplaod reads that id to decide whether to cancel.
 */
namespace Wellevia.ClientApp.Core.Services
{
    using System;
    using System.IO;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;

    using Wellevia.ClientApp.Core.ApiClient;
    using Wellevia.ClientApp.Core.Infrastructure;

    using Wellevia.ClientApp.ScoreViewer.Shared.Models;

    public partial class UserScoreUploadService : IUserScoreUploadService
    {
        #region Private Fields

        /// <summary>
        /// Boundary string handed to MultipartFormDataContent to separate the parts of the request
        /// body.
        /// </summary>
        private const string WelleviaBoundary = "---WELLEVIA";

        /// <summary>
        /// Form field name the file part is added under.
        /// </summary>
        private const string PUTFileName = "file";

        private readonly IFileStorage _fileStorage;

        private readonly IUploadItemDataStore _dataStore;

        private readonly IPlatformInvoke<IUploadApi> _uploadPlatform;

        private readonly object _startLock;

        /// <summary>
        /// Set and cleared together with _currentlyUploadingDocumentId, always under _startLock.
        /// </summary>
        private bool _isRunning;

        private Task _uploadTask;

        /// <summary>
        /// Replaced on each start, and its token goes to the send that start begins.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        private string _currentlyUploadingDocumentId;

        #endregion Private Fields

        public UserScoreUploadService(IUploadItemDataStore dataStore, IFileStorage fileStorage, IPlatformInvoke<IUploadApi> uploadPlatform)
        {
            _dataStore = dataStore;
            _fileStorage = fileStorage;
            _uploadPlatform = uploadPlatform;
            _startLock = new object();
        }

        public event EventHandler<UploadItemDto> DocumentContentUploaded;

        #region Public Methods and Operators

        /// <summary>
        /// Returns without doing anything when no entry is unsent or when the oldest one is already
        /// being sent.
        /// </summary>
        public async void StartUploadingQueuedTask(string userId)
        {
            var uploadItem = await _dataStore.GetOldestNotUploadedItem();
            if (uploadItem == null)
            {
                return;
            }

            // If document "A" is uploading and is still the oldest unsent entry, a repeat call
            // stops here instead of restarting it.
            var isSameDocumentInProgress = uploadItem.DocumentId == _currentlyUploadingDocumentId;
            if (isSameDocumentInProgress)
            {
                return;
            }

            // Cancels the earlier send's token before the new source is created, so starting a
            // different document stops the previous one.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            await EnsureUserScoreUploaded(uploadItem, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Stores the document in the queue and starts sending the queue.
        /// </summary>
        public async Task AddToUploadQueue(string documentId, string filename)
        {
            // An existing entry is reused, so re-adding a document resets its filename and
            // IsUploaded flag instead of adding a duplicate.
            var uploadItem = await _dataStore.GetSingleItemAsync(documentId) ?? new UploadItemDto { Id = documentId, DocumentId = documentId };
            uploadItem.DocumentFilename = filename;
            uploadItem.IsUploaded = false;
            await _dataStore.AddOrUpdateItemAsync(uploadItem);

            // Not awaited, so this method returns once the entry is stored.
            StartUploadingQueuedTask(uploadItem.UserId);
        }

        /// <summary>
        /// Stops the document's upload when it is the one in progress and drops it from the queue.
        /// </summary>
        public async Task CancelDocumentUplaod(string documentId)
        {
            lock (_startLock)
            {
                // The check and the cancel run under the same lock that clears the id, so the id
                // cannot change between them.
                if (documentId == _currentlyUploadingDocumentId)
                {
                    _cancellationTokenSource?.Cancel();
                }
            }

            // The entry is deleted whether or not it was in progress.
            await _dataStore.DeleteItemAsync(documentId);
        }

        #endregion Public Methods and Operators

        #region Private Methods

        /// <summary>
        /// Sends the queued copy of the document as the upload's content, marks it uploaded and goes
        /// on with the next queued document. A failed or cancelled upload stays in the queue.
        /// </summary>
        private async Task EnsureUserScoreUploaded(UploadItemDto uploadItem, CancellationToken cancellationToken)
        {
            lock (_startLock)
            {
                // A second run for the document already in progress leaves here.
                if (_isRunning && _currentlyUploadingDocumentId == uploadItem.DocumentId)
                {
                    return;
                }

                _isRunning = true;
                _currentlyUploadingDocumentId = uploadItem.DocumentId;
            }

            var isUploaded = false;
            try
            {
                _uploadTask = SendContent(uploadItem, cancellationToken);
                await _uploadTask;

                // Reached only if the send finished without an exception, and any exception from
                // the send or the save skips the marking.
                uploadItem.IsUploaded = true;
                await _dataStore.AddOrUpdateItemAsync(uploadItem);
                isUploaded = true;
            }
            catch (Exception)
            {
                // The item stays queued and is sent again on the next start.
            }
            finally
            {
                // Clearing in finally keeps a failed send from leaving its document marked as in
                // progress, which would make later starts for it return early.
                lock (_startLock)
                {
                    _isRunning = false;
                    _currentlyUploadingDocumentId = null;
                }
            }

            // The chain continues only after a success, so a failure stops draining until the next
            // external start.
            if (isUploaded)
            {
                DocumentContentUploaded?.Invoke(this, uploadItem);
                StartUploadingQueuedTask(uploadItem.UserId);
            }
        }

        private async Task SendContent(UploadItemDto uploadItem, CancellationToken cancellationToken)
        {
            // Read may give null, so the stream is checked inside the using.
            using (var stream = await _fileStorage.Read(FileTypes.Uploads, uploadItem.DocumentFilename))
            using (var content = new MultipartFormDataContent(WelleviaBoundary))
            {
                if (stream == null)
                {
                    // Caught in EnsureUserScoreUploaded, which leaves the entry queued.
                    throw new FileNotFoundException("Queued upload file is missing", uploadItem.DocumentFilename);
                }

                var fileContent = new StreamContent(stream);
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                content.Add(fileContent, PUTFileName, uploadItem.DocumentFilename);

                // The using blocks keep the stream and content open until this awaited call
                // finishes, and the token is passed along with the DocumentId.
                await _uploadPlatform.Invoke2(api => api.UploadFileContent(uploadItem.DocumentId, content, cancellationToken), false);
            }
        }

        #endregion Private Methods
    }
}
