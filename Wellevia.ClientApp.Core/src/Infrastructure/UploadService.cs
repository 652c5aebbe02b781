using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using MvvmCross;

namespace Wellevia.ClientApp.Core.Infrastructure
{
	/// <summary>
	/// Picks user files, registers them with the online platform, saves a library item for each and
	/// queues the transfer, then deletes the picked temporary copy.
	/// </summary>
	public class UploadService : IUploadService
	{
		private const int MaximumNumberOfFilesAllowed = 20;
		/// <summary>
		/// Uploads are scores, which the server pages as PDF.
		/// </summary>
		private static readonly string[] SelectablePickerFilters = { ".pdf" };
		private readonly IMvxLog _log;
		private readonly IMvxNavigationService _navigationService;
		private readonly IDialogService _dialogService;
		private readonly IFilePicker _filePicker;
		private readonly IPlatformInvoke<IUploadApi> _uploadPlatform;
		private readonly IFileStorage _fileStorage;
		private readonly IUserProfileManager _userProfileManager;
		private readonly IUserScoreUploadService _scoreUpload;
		private readonly IKdaStoreItemService _kdaStoreItemService;
		private readonly IKdaItemDeleteService _kdaDeleteService;
		private readonly IInstrumentAnnotationDataStore _instrumentAnnotationDataStore;

		public UploadService(
			IDialogService dialogService,
			IFilePicker filePicker,
			IPlatformInvoke<IUploadApi> uploadPlatform,
			IMvxLog log,
			IMvxNavigationService navigationService,
			IFileStorage fileStorage,
			IUserProfileManager userProfileManager,
			IKdaStoreItemService kdaStoreItemService,
			IKdaItemDeleteService kdaDeleteService, 
			IInstrumentAnnotationDataStore instrumentAnnotationDataStore,
			IUserScoreUploadService scoreUpload)
		{
			_dialogService = dialogService;
			_filePicker = filePicker;
			_uploadPlatform = uploadPlatform;
			_log = log;
			_navigationService = navigationService;
			_fileStorage = fileStorage;
			_userProfileManager = userProfileManager;
			_kdaStoreItemService = kdaStoreItemService;
			_kdaDeleteService = kdaDeleteService;
			_instrumentAnnotationDataStore = instrumentAnnotationDataStore;
			_scoreUpload = scoreUpload;
		}

		/// <summary>
		/// Returns the number of files kept after the limit check, or 0 when the picker was
		/// cancelled or returned nothing.
		/// </summary>
		public async Task<int> UploadPieceOfMusic(Action<UserFileRefModel> onApiFileCreated = null, Action<string> onFileUploadQueued = null)
		{
			var pickerResult = await _filePicker
				.Pick(SelectablePickerFilters);
			var files = pickerResult?.Values?.ToList();
			var isCancelled = pickerResult == null || !pickerResult.Succeeded;
			// An empty or null pick ends here with 0, before any dialog is shown.
			if (files == null || !files.Any()) return 0;
			if (files.Count > MaximumNumberOfFilesAllowed)
			{
				const string title = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertTitle";
				const string limitMessage = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertMessage";
				const string ok = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertOk";
				const string cancel = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertCancel";

				var uploadLimitCheck = await _dialogService.ShowAsync(limitMessage, title, ok, cancel);
				// A dismissed dialog returns the full picked count without uploading anything.
				if (!uploadLimitCheck.HasValue)
					return files.Count;

				if (uploadLimitCheck.Value)
				{
					// Confirming keeps the first 20 files; for example, 27 picked leaves 20 and
					// drops 7.
					files.RemoveRange(MaximumNumberOfFilesAllowed, files.Count - MaximumNumberOfFilesAllowed);
				}
				else
				{
					// Declining still caps the list, at 40 files, so 55 picked becomes 40.
					if (files.Count > 40)
					{
						files.RemoveRange(40, files.Count - 40);
					}
				}
			}

			foreach (var file in files)
			{
				try
				{
					// A null reference counts as a failure here and is logged, so the callback
					// only sees newly created references.
					var fileReference = await PerformUpload(file);
					if (fileReference == null)
					{
						_log.Error($"Problem uploading file in pull request to server (null response), {file.FileName}");
						continue;
					}

					// The upload was queued before the created file is handed on.
					onFileUploadQueued?.Invoke(fileReference.Id);
					onApiFileCreated?.Invoke(fileReference);
				}
				catch (Exception ex)
				{
					_log.Error($"Failed to upload file: {file.FileName}. {ex.ToString()}");
				}
				finally
				{
					// The picked stream is closed whether the upload succeeded or threw; the
					// queue reads its own copy.
					file.FileStream?.Dispose();
				}
			}

			// When any picked file has a name, audio files whose name contains ".kda" are counted
			// as skipped; the count is only logged.
			var hasFileName = files.Any(f => !string.IsNullOrWhiteSpace(f.FileName));
			var filesSkippedCounter = 0;
			if (hasFileName)
			{
				foreach (var file in files)
				{
					try
					{
						// check if the uploaded file is an mp3 containing a kda file
						// if so, ignore the file
						var fileExtension = Path.GetExtension(file.FileName ?? "").ToLowerInvariant(); 
						if (fileExtension == ".mp3" || fileExtension == ".m4a")
						{
							if (file.FileName.Contains(".kda"))
							{
								_log.Trace($"Adding file {file.FileName} to the filesSkippedCounter");
								++filesSkippedCounter;
							}
						}
					}
					catch (Exception e)
					{
						_log.Error($"Failed to upload file: {file.FileName}. {e.ToString()}");
					}
				}
			}

			var message = "App.AddElementsPopup.UploadScoresStudyMaterialGenericMessage";
			// A single file selects a single-file message; several files get a named message only
			// when some name exists, else the generic one.
			if (files.Count == 1)
			{
				if (hasFileName)
				{
					message = "App.AddElementsPopup.UploadSingleFileAccessMessageWithName";
				}
				else
				{
					message = "App.AddElementsPopup.UploadSingleFileMessageWithoutName";
				}
			}
			else
			{
				if (hasFileName)
				{
					int uploadedFilesCounter = files.Count - filesSkippedCounter;
					message = "App.AddElementsPopup.UploadMultipleFilesWithNameMessage";
					_log.Trace($"The number of uploaded files is: {uploadedFilesCounter}");
				}
			}

			// Cancellation only suppresses the summary dialog and zeroes the return value; uploads
			// above have already run.
			if (!isCancelled)
			{
				await _dialogService.ShowAsync(
					message,
					"App.AddElementsPopup.UploadScoresStudyMaterial",
					"Global.Okay"
				);
			}

			return isCancelled ? 0 : files.Count;
		}

		/// <summary>
		/// Wraps the upload so that any failure shows an offline alert, removes the queued copy and
		/// returns null instead of throwing.
		/// </summary>
		private async Task<UserFileRefModel> PerformUpload(PickedFileModel file) {
			string queuedFilePath = null;
			try
			{
				var createModel = file.ApiContractModel ?? new UserFileCreateModel()
				{
					Title = Path.GetFileNameWithoutExtension(file.FileName)
				};

				var userFileRef = await _uploadPlatform.Invoke(api => api.CreateFile(createModel));
				if (userFileRef == null)
				{
					return null;
				}

				file.ApiGeneratedId = userFileRef.Id;
				file.UserFileId = userFileRef.UserFileId;
				_log.Trace($"Created upload {userFileRef.Id} for file {file.FileName}");

				// The queue sends the content later from its own copy, named after the upload.
				var queuedFileName = userFileRef.Id + Path.GetExtension(file.FileName ?? "");
				queuedFilePath = await _fileStorage.Write(FileTypes.Uploads, queuedFileName, file.FileStream);
				await _scoreUpload.AddToUploadQueue(userFileRef.Id, queuedFileName);
				await CreateDeepLinkDto(userFileRef, file.FileName);

				return userFileRef;
			}
			catch (Exception e)
			{
				const string title = "App.UploadScoresOrStudyMaterials.ProgressTitle";
				const string message = "App.UploadScoresOrStudyMaterials.OfflineAlertMessage";

				var dialogResult = await _dialogService.ShowAsync(message, title, "Global.Okay");
				if (!dialogResult.HasValue)
				{
					_log.Error(
						$"An exception occured while trying to show the dialog after uploading a file. {e.ToString()}");
				}

				if (queuedFilePath != null)
				{
					_fileStorage.Delete(queuedFilePath);
				}
				return null;
			}
		}

		/// <summary>
		/// Goes through the same upload as a picked file; a document the platform did not take
		/// is an invalid upload.
		/// </summary>
		public async Task<UserFileRefModel> UploadDocument(string fileName, string folder, byte[] content, bool showSummary, bool deletePickedFile)
		{
			UserFileRefModel fileReference;
			using (var stream = new MemoryStream(content))
			{
				fileReference = await PerformUpload(new PickedFileModel { FileName = fileName, FileStream = stream });
			}

			if (deletePickedFile)
			{
				_fileStorage.Delete(Path.Combine(folder ?? string.Empty, fileName));
			}

			if (fileReference == null)
			{
				throw new InvalidUploadException("App.UploadScoresOrStudyMaterials.ProgressTitle", AppResource.UploadProgressFailed);
			}

			if (showSummary)
			{
				await _dialogService.ShowAsync(
					"App.AddElementsPopup.UploadSingleFileAccessMessageWithName",
					"App.AddElementsPopup.UploadScoresStudyMaterial",
					"Global.Okay"
				);
			}

			return fileReference;
		}

		public Task<UserFileRefModel> GetUploadInfo(string userFileRefId)
		{
			return _uploadPlatform.Invoke(api => api.GetUploadInfo(userFileRefId));
		}

		/// <summary>
		/// The signed-in user's reference to the user file; the platform answers NotFound when
		/// there is none.
		/// </summary>
		public Task<UserFileRefModel> SearchReferenced(string userFileId)
		{
			return _uploadPlatform.Invoke(api => api.SearchReferenced(userFileId));
		}

		/// <summary>
		/// Looks the signed-in user's reference to the file up on the platform first; a NotFound
		/// response switches to referring the file into the user's uploads.
		/// </summary>
		public async Task<UploadReferenceResult> Refer(UserFileReferenceModel referenceModel)
		{
			Task<UserFileRefModel> existingFileRefTask = null;
			try
			{
				// The lookup and the refer call below both go by the user file's id.
				var tmpUri = referenceModel.UserFileId;
				
				_log.Trace($"Started getting user file refs by Filepath: {tmpUri}");

				existingFileRefTask = SearchReferenced(tmpUri);
				var existingRef = await existingFileRefTask;
				
				_log.Trace($"Finished getting user file refs. Result => {existingRef}");

				// A missing library item means the reference is referred again and a library item
				// saved for it before the file details are fetched.
				if (await _kdaStoreItemService.GetItem(existingRef.Id) == null)
				{
					var result =
						await _uploadPlatform.Invoke(api => api.Refer(referenceModel));
					await CreateDeepLinkDto(result, referenceModel.Title);
				}
				else
				{
					await _kdaStoreItemService.GetItem(existingRef.Id);
				}

				var referenceFileDetails = await GetUploadInfo(existingRef.Id);

				// Without reference details the existing reference is still returned, but the
				// upload queue is not started.
				if (referenceFileDetails == null)
				{
					_log.Trace($"Failed to fetch existing ref details for file {referenceModel.Title}");
					return new UploadReferenceResult(existingRef);
				}

				_scoreUpload.StartUploadingQueuedTask(_userProfileManager.Profile?.UserId);
				return new UploadReferenceResult(existingRef);
			}
			catch (PlatformInvokeException apiException)
			{
				if (apiException.StatusCode == System.Net.HttpStatusCode.NotFound)
				{
					try
					{
						var result = new UploadReferenceResult(await _uploadPlatform.Invoke(api => api.Refer(referenceModel)));

						// NOTE: Output Model might be null
						var userFileRef = result.UserFileRef;
						if (userFileRef != null)
						{
							await CreateDeepLinkDto(userFileRef, referenceModel.Title);
						}

						if (userFileRef != null)
						{
							_scoreUpload.StartUploadingQueuedTask(_userProfileManager.Profile?.UserId);
						}

						return result;
					}
					catch (PlatformInvokeException platformInvokeException)
					{
						// A conflict, where the file can't be referred, becomes an error result;
						// every other platform error is rethrown.
						if (platformInvokeException.StatusCode == System.Net.HttpStatusCode.Conflict)
						{
							return UploadReferenceResult.UnknownError;
						}
						else
						{
							throw;
						}
					}
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Saves a library entry for an uploaded file. A failure is logged and swallowed so the
		/// upload flow carries on.
		/// </summary>
		private async Task CreateDeepLinkDto(UserFileRefModel userFileRef, string fileName)
		{
			try
			{
				var navLink = new UploadNavLink(userFileRef.Id, userFileRef.Title ?? fileName, userFileRef.CoverImage?.Url,
					userFileRef.Artist, userFileRef.Instrument, userFileRef.Id, null);

				await _kdaStoreItemService.GetOrCreate(navLink, new KdaSettings { Source = ScoreSourceType.UserFileRef });

				_log.Trace($"Created new KDA StoreItem for 'Upload File'. Ref id: {userFileRef.Id}, FileName: {fileName}, DisplayName: {userFileRef.Title ?? fileName}");
			}
			catch (Exception e)
			{
				_log.Error($"Failed to save KdaStoreItem for offline file {userFileRef.Id} ({fileName}). {e.ToString()}");
			}
		}

		/// <summary>
		/// Registers an existing platform file for the active user and stamps the given owner on
		/// the result; returns null on any error code.
		/// </summary>
		public async Task<UserFileRefModel> GetOrReferUserFile(string ownerUserRef, string userFileId)
		{
			var uploadReferenceResult = await Refer(new UserFileReferenceModel
			{
				UserFileId = userFileId,
				OwnerUserRef = ownerUserRef
			});

			if (uploadReferenceResult.UserFileRef != null)
			{
				uploadReferenceResult.UserFileRef.OwnerUserRef = ownerUserRef;
				return uploadReferenceResult.UserFileRef;
			}

			var code = uploadReferenceResult.Error;
			if (uploadReferenceResult.Error != UploadReferenceResult.ErrorCode.NoError)
			{
				switch (code)
				{
					// Only the refused reference gets a dialog; other error codes return null
					// silently.
					case UploadReferenceResult.ErrorCode.Unknown:

						_log.Warn($"Failed to save file {userFileId}. It already exists.");
						const string title = "App.Upload.FileExistsAlertTitle";
						const string message = "App.Upload.FileExistsAlertMessage";
						await _dialogService.ShowAsync(message, title, "Global.Cancel");

						return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Same flow as the lookup branch of Refer but keyed by a stored library item's file
		/// reference, with no create-on-NotFound fallback.
		/// </summary>
		public async Task<UserFileRefModel> UpdateLocalUploadState(string storeItemId)
		{
			var storeItem = await _kdaStoreItemService.GetItem(storeItemId);
			Task<UserFileRefModel> existingFileRefTask = null;

			try
			{
				existingFileRefTask = GetUploadInfo(storeItem.UserFileRefId ?? storeItem.Id);
				var existingRef = await existingFileRefTask;

				if (storeItem.UserFileRefId == null)
				{
					var result = await _uploadPlatform.Invoke(api => api.Refer(new UserFileReferenceModel { UserFileId = existingRef.UserFileId }));
					await CreateDeepLinkDto(result, storeItem.Title);
				}
				else
				{
					await _kdaStoreItemService.GetItem(existingRef.Id);
				}

				var referenceFileDetails = await GetUploadInfo(existingRef.Id);

				if (referenceFileDetails == null)
				{
					_log.Trace($"Failed to fetch existing ref details for file {storeItem.Title}");
					return existingRef;
				}

				_scoreUpload.StartUploadingQueuedTask(_userProfileManager.Profile?.UserId);
				return existingRef;
			}
			catch (PlatformInvokeException)
			{
				throw;
			}
		}

		/// <summary>
		/// Opens the signed-in user's upload of the user file through the service that opens
		/// uploads; that service is looked up on use, since it depends on this one.
		/// </summary>
		public async Task NavigateToUpload(string userFileId)
		{
			var upload = await SearchReferenced(userFileId);
			if (upload == null)
			{
				_log.Warn($"No upload of user file {userFileId} to open");
				return;
			}

			var opened = await Mvx.IoCProvider.Resolve<IOpenShareService>().OpenUpload(new UploadShareInfo
			{
				UserFileId = upload.UserFileId,
				OwnerUserRef = upload.OwnerUserRef,
				Owner = upload.OwnerName,
				Title = upload.Title,
				Artist = upload.Artist,
				Instrumentation = upload.Instrument
			});
			if (!opened)
			{
				_log.Warn($"The upload {upload.Id} could not be opened");
			}
		}
	}
}
