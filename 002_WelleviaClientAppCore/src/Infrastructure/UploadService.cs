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
using Wellevia.ClientApp.Core.Resource.Text;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.Infrastructure
{
	/// <summary>
	/// Picks user files, registers them with the online platform, saves a library item for each and
	/// queues the transfer, then deletes the picked temporary copy.
	/// </summary>
	public class UploadService : IUploadService
	{
		private const int MaximumNumberOfFilesAllowed = 20;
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
		public async Task<int> UploadScoresAsync(Action<UserFileRefModel> onApiFileCreated = null, Action<string> onFileUploadQueued = null)
		{
			var pickerResult = await _filePicker
				.GetFiles(FilePickingFlowViewModel.SelectablePickerFilters, true);
			var files = pickerResult.PickedFiles?.ToList();
			var isCancelled = pickerResult.IsCancelled;
			// An empty or null pick ends here with 0, before any dialog is shown.
			if (files == null || !files.Any()) return 0;
			if (files.Count > MaximumNumberOfFilesAllowed)
			{
				const string title = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertTitle";
				const string limitMessage = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertMessage";
				const string ok = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertOk";
				const string cancel = "App.UploadScoresOrStudyMaterials.UploadLimitExceededAlertCancel";

				var uploadLimitCheck = await _dialogService.ShowAlertDialogAsync(title, limitMessage, ok, cancel);
				// A dismissed dialog returns the full picked count without uploading anything.
				if (!uploadLimitCheck.HasValue)
					return files.Count;

				if (uploadLimitCheck.Value)
				{
					// Confirming keeps the first 20 files; for example, 27 picked leaves 20 and
					// drops 7.
					files.RemoveRange(20, files.Count - MaximumNumberOfFilesAllowed);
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
						_log.Error($"Problem uploading file in pull request to server (null response), {file.FileUri}");
						continue;
					}

					onApiFileCreated?.Invoke(fileReference);
				}
				catch (Exception ex)
				{
					_log.Error($"Failed to upload file: {file.FileUri}. {ex.ToLongString()}");
				}
				finally
				{
					// The picked URI may be percent-escaped, so it is unescaped before LocalPath
					// is taken; the temporary copy is deleted whether the upload succeeded or
					// threw.
					var fileUri = new Uri(Uri.UnescapeDataString(file.FileUri)).LocalPath;
					if (!string.IsNullOrWhiteSpace(fileUri))
					{
						_log.Info($"Deleting temporary uploaded file {fileUri}");
						await _fileStorage.CheckAndDeleteFile(fileUri);
					}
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
						_log.Error($"Failed to upload file: {file.FileUri}. {e.ToLongString()}");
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
				await _dialogService.ShowAlertDialogAsync(
					"App.AddElementsPopup.UploadScoresStudyMaterial",
					message,
					"Global.Okay"
				);
			}

			return isCancelled ? 0 : files.Count;
		}

		/// <summary>
		/// Wraps the upload so that any failure shows an offline alert, removes the picked file and
		/// returns null instead of throwing.
		/// </summary>
		private async Task<UserFileRefModel> PerformUpload(PickedFileModel file) {
			try
			{
				var referenceModel = new UserFileReferenceModel()
				{
					FilePath = file.OfflineFileUri,
					DisplayName = file.FileName
				};

				var uploadResult = await UploadReferenceAsync(referenceModel);
				if (uploadResult.Result != null)
				{
					return uploadResult.Result;
				}

				// An existing file only gets its library item rebuilt; the result is still null,
				// so callers treat it as not uploaded.
				if (uploadResult.Error == UploadReferenceResult.ErrorCode.FileAlreadyExists)
				{
					_log.Trace($"A file for upload was found to already exist {referenceModel.FilePath}");

					try
					{
						_log.Trace($"Fetching details for existing file {referenceModel.FilePath} to regenerate the deep link");

						var userFileRef = await _uploadPlatform.Value.GetUserFileRef(referenceModel.FilePath);
						await CreateDeepLinkDto(userFileRef, file.FileName);

						// This scenario (a file already uploaded) is currently regarded as an upload error.
						// Don't inform client of that reference.
					}
					catch (ApiException apiException)
					{
						_log.Error($"Failed to perform additional network operations for file upload {file.FileUri}. {apiException.ToLongString()}");
					}
				}

				return null;
			}
			catch (Exception e)
			{
				const string title = "App.UploadScoresOrStudyMaterials.ProgressTitle";
				const string message = "App.UploadScoresOrStudyMaterials.OfflineAlertMessage";

				var dialogResult = await _dialogService.ShowAlertDialogAsync(title, message, "Global.Okay");
				if (!dialogResult.HasValue)
				{
					_log.Error(
						$"An exception occured while trying to show the dialog after uploading a file. {e.ToLongString()}");
				}

				await _fileStorage.CheckAndDeleteFile(file.FileUri);
				return null;
			}
		}

		/// <summary>
		/// Looks the file up on the platform first; a NotFound response switches to creating and
		/// uploading a new reference.
		/// </summary>
		private async Task<UploadReferenceResult> UploadReferenceAsync(UserFileReferenceModel referenceModel)
		{
			Task<UserFileRefModel> existingFileRefTask = null;
			try
			{
				// The lookup uses the unescaped local path, while the create path below sends the
				// model's original FilePath.
				var tmpUri = new Uri(Uri.UnescapeDataString(referenceModel.FilePath)).LocalPath;
				
				_log.Trace($"Started getting user file refs by Filepath: {tmpUri}");

				existingFileRefTask = _uploadPlatform.Value.GetUserFileRef(tmpUri);
				var existingRef = await existingFileRefTask;
				
				_log.Trace($"Finished getting user file refs. Result => {existingRef}");

				// A missing deep link means a new reference is created and a library item saved
				// for it before the file details are fetched.
				if (existingRef.IsDeepLinkAvailable == false)
				{
					var result =
						await _uploadPlatform.Value.CreateReferenceAsync(existingRef.Id, _userProfileManager.ActiveUserReference);
					await CreateDeepLinkDto(result, referenceModel.DisplayName);
				}
				else
				{
					await _kdaStoreItemService.GetItemByRefIdAsync(existingRef.Id);
				}

				var referenceFileDetails = await _uploadPlatform.Value.GetUserFileReference(existingRef.Id, _userProfileManager.ActiveUserReference);
				// The wifi-only flag follows the profile setting here, while new uploads below are
				// always queued wifi-only.
				var uploadOnWifiOnly = !_userProfileManager.CurrentProfile.AllowDownloadOverMobileData;

				// Without reference details the existing reference is still returned, but nothing
				// is queued.
				if (referenceFileDetails == null)
				{
					_log.Trace($"Failed to fetch existing ref details for file {referenceModel.DisplayName}");
					return new UploadReferenceResult { Result = existingRef };
				}

				_scoreUpload.AddFileToUploadQueue(referenceFileDetails, new NavLink(_uploadPlatform, _fileStorage, _log),
					uploadOnWifiOnly);
				return new UploadReferenceResult { Result = existingRef };
			}
			catch (ApiException apiException)
			{
				if (apiException.StatusCode == System.Net.HttpStatusCode.NotFound)
				{
					try
					{
						var result = await _uploadPlatform.Value.CreateReferenceAndUploadAsync(_userProfileManager.ActiveUserReference, referenceModel);

						// NOTE: Output Model might be null, if it is replaced by a file with the same hash
						var userFileRef = result.Result;
						if (userFileRef != null)
						{
							await CreateDeepLinkDto(userFileRef, referenceModel.DisplayName);
						}

						if (userFileRef != null)
						{
							const bool uploadOnWifiOnly = true;
							_scoreUpload.AddFileToUploadQueue(userFileRef, new NavLink(_uploadPlatform, _fileStorage, _log), uploadOnWifiOnly);
						}

						return result;
					}
					catch (PlatformInvokeException platformInvokeException)
					{
						// A file conflict becomes a FileAlreadyExists result; every other platform
						// error is rethrown.
						if (platformInvokeException.IsFileConflictError())
						{
							return new UploadReferenceResult
							{
								Error = UploadReferenceResult.ErrorCode.FileAlreadyExists
							};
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
				var kdaStoreItem = new KdaStoreItem
				{
					FileId = userFileRef.Id,
					InstrumentId = userFileRef.Id,
					LinkType = LinkType.StudyMaterial,
					DisplayName = userFileRef.DisplayName ?? fileName,
					DisplayInstrumentName = userFileRef.DisplayName ?? fileName,
					Type = KdaItemType.UploadFile,
					Filename = userFileRef.FileName ?? fileName,
					IsDefault = false,
					IsFavorite = false,
					IsNotPermanent = false,
					IsOffline = userFileRef.RefType == UserFileRefType.Local,
					IsInstrumentNameCustom = false
				};

				await _kdaStoreItemService.SaveItem(kdaStoreItem);

				_log.Trace($"Created new KDA StoreItem for 'Upload File'. Ref id: {userFileRef.Id}, FileName: {userFileRef.FileName}, DisplayName: {userFileRef.DisplayName ?? fileName}");
			}
			catch (Exception e)
			{
				_log.Error($"Failed to save KdaStoreItem for offline file {userFileRef.Id} ({fileName}). {e.ToLongString()}");
			}
		}

		/// <summary>
		/// Registers an existing platform file for the active user and stamps the given owner on
		/// the result; returns null on any error code.
		/// </summary>
		public async Task<UserFileRefModel> UploadFileAsync(string ownerUserRef, string userFileId)
		{
			var userFileRef = await _uploadPlatform.Value.GetUserFileRef(userFileId);
			var uploadReferenceResult = await UploadReferenceAsync(new UserFileReferenceModel
			{
				FilePath = userFileRef.FilePath,
				DisplayName = userFileRef.DisplayName
			});

			if (uploadReferenceResult.Result != null)
			{
				uploadReferenceResult.Result.OwnerUserRef = ownerUserRef;
				return uploadReferenceResult.Result;
			}

			var code = uploadReferenceResult.Error;
			if (uploadReferenceResult.Error.HasValue)
			{
				switch (code)
				{
					// Only the already-exists case gets a dialog; other error codes return null
					// silently.
					case UploadReferenceResult.ErrorCode.FileAlreadyExists:

						_log.Warn($"Failed to save file {userFileRef.DisplayName}. It already exists.");
						const string title = "App.Upload.FileExistsAlertTitle";
						const string message = "App.Upload.FileExistsAlertMessage";
						await _dialogService.ShowAlertDialogAsync(title, message, "Global.Cancel");

						return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Same flow as the lookup branch of UploadReferenceAsync but keyed by a stored library
		/// item's file id, with no create-on-NotFound fallback.
		/// </summary>
		public async Task<UserFileRefModel> UploadStoreFileAsync(string storeItemId)
		{
			var storeItem = await _kdaStoreItemService.GetItemAsync(storeItemId);
			Task<UserFileRefModel> existingFileRefTask = null;

			try
			{
				existingFileRefTask = _uploadPlatform.Value.GetUserFileRef(storeItem.FileId);
				var existingRef = await existingFileRefTask;

				if (existingRef.IsDeepLinkAvailable == false)
				{
					var result = await _uploadPlatform.Value.CreateReferenceAsync(existingRef.Id, _userProfileManager.ActiveUserReference);
					await CreateDeepLinkDto(result, storeItem.DisplayName);
				}
				else
				{
					await _kdaStoreItemService.GetItemByRefIdAsync(existingRef.Id);
				}

				var referenceFileDetails = await _uploadPlatform.Value.GetUserFileReference(existingRef.Id, _userProfileManager.ActiveUserReference);
				var uploadOnWifiOnly = !_userProfileManager.CurrentProfile.AllowDownloadOverMobileData;

				if (referenceFileDetails == null)
				{
					_log.Trace($"Failed to fetch existing ref details for file {storeItem.Filename}");
					return existingRef;
				}

				_scoreUpload.AddFileToUploadQueue(referenceFileDetails, new NavLink(_uploadPlatform, _fileStorage, _log),
					uploadOnWifiOnly);
				return existingRef;
			}
			catch (PlatformInvokeException)
			{
				throw;
			}
		}
	}
}
