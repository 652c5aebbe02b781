/*
 * Turns an item, given as a view model or a link, into a share through the share provider.
 * ShareAnnotation(object) picks a path by the item's runtime type, and link-bearing items go
 * straight to SharingExtentions.ShareItem with a callback that starts the annotation sync. Uploads
 * and annotations first ask the share platform to save a ShareInfo for the resource. On success,
 * the saved share's link and id build the ShareModel. On error, a fallback shares without that
 * record or copies the upload reference first. InitiateAnnotationsSync runs page and instrument
 * annotation sync in the background.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.ClientApp.Core.ApiClient.Extensions;
using Wellevia.ClientApp.Core.Exceptions;
using System.Linq;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    public class ShareCommand
    {
        private readonly IDialogService _dialogService;
        private readonly IShareProvider _shareProvider;
        private readonly IMvxLog _log;
        /// <summary>
        /// Wraps share-API calls; each RunAsync result carries Error and Result, and a null Error
        /// is the only thing this class treats as success.
        /// </summary>
        private readonly IPlatformInvoke<IShareApi> _sharePlatform;
        private readonly IUploadService _uploadService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShareCommand(
            IDialogService dialogService,
            IShareProvider shareProvider,
            IPlatformInvoke<IShareApi> sharePlatform,
            IUploadService uploadService)
        {
            _dialogService = dialogService;
            _shareProvider = shareProvider;
            _sharePlatform = sharePlatform;
            _uploadService = uploadService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShareAnnotation(object item)
        {
            // Type checks run in this order and the first match wins; an item matching none of
            // them returns false at the end without any dialog.
            if (item is AnnotationInfoViewModel annotationViewModel)
            {
                return await ShareAnnotation(annotationViewModel);
            }

            if (item is UploadsInfoViewModel uploadsInfoViewModel) return await ShareUploads(uploadsInfoViewModel);

            if (item is MusicItemViewModel musicItemViewModel)
            {
                return await ShareMusicItem(musicItemViewModel);
            }

            if (item is ContentItemViewModel playlistItemViewModel)
            {
                return await SharePlaylist(playlistItemViewModel);
            }

            // A menu's entry hands in the link of the item it was opened for.
            if (item is LinkModel link)
            {
                return await SharingExtentions.ShareItem(_dialogService, _shareProvider, link,
                    () => { InitiateAnnotationsSync(); });
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareMusicItem(MusicItemViewModel musicItem)
        {
            // Only an item whose model is a link goes on to the share flow.
            if (musicItem.Model?.Link is LinkModel link)
            {
                return await SharingExtentions.ShareItem(_dialogService, _shareProvider, link,
                    () => { InitiateAnnotationsSync(); });
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> SharePlaylist(ContentItemViewModel playlistItemViewModel)
        {
            if (playlistItemViewModel.Item?.Link is LinkModel link)
            {
                return await SharingExtentions.ShareItem(_dialogService, _shareProvider, link,
                    () => { InitiateAnnotationsSync(); });
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareUploads(UploadsInfoViewModel uploadsInfoViewModel)
        {
            // Looks up the upload by the view model's Id; a null result skips the share entirely
            // and ends in false with no message.
            var userFileRef = await _uploadService.GetUploadInfo(uploadsInfoViewModel.Id);

            // share
            if (userFileRef != null)
            {
                // Saves a share record pointing at the upload's Id, so the ShareModel can carry
                // the saved share's Id; Error null means the save worked.
                var shareResult = await _sharePlatform.RunAsync(a => a.Save(new ShareInfo { Link = new LinkModel { LinkType = LinkType.Uploads, ResourceRef = userFileRef.Id } }));
                if (shareResult.Error == null)
                {
                    var shareInfo = shareResult.Result;
                    return await ShareUserFileAndSync(userFileRef, shareInfo);
                }
                else
                {
                    // Fallback when the save fails: the share goes out with a null share id, and
                    // the sync starts whether or not the provider reported success.
                    var shared = _shareProvider.Share(SharingExtentions.CreateShareModel(LinkType.Uploads, userFileRef.Id, userFileRef.Title, null));
                    InitiateAnnotationsSync();
                    return shared;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareAnnotation(AnnotationInfoViewModel annotationViewModel)
        {
            var annotation = annotationViewModel.Annotation;
            if (annotation != null)
            {
                // Upload info is fetched only when the annotation's ResourceType equals
                // LinkType.Uploads as an int; for any other type it stays null and reaches the
                // fallback as null.
                var userFileRef = annotation.ResourceType == (int)LinkType.Uploads ? await _uploadService.GetUploadInfo(annotation.InstrumentId) : null;
                // The annotation's own share record is saved whatever userFileRef turned out to
                // be; only the save's outcome picks between the direct share and the fallback.
                var valueTask = await _sharePlatform.RunAsync(a => a.Save(new ShareInfo { Link = new LinkModel { LinkType = LinkType.Annotation, ResourceRef = annotation.Id } }));
                return valueTask.Error == null
                    ? await ShareAnnotationAndSync(annotation, valueTask.Result)
                    : await ShareAnnotationForNormalItem(annotation, userFileRef);
            }
            else
            {
                // With no annotation behind the view model, the user sees a not-found dialog and
                // no share or sync is attempted.
                await _dialogService.ShowAsync(AppResource.ShareAnnotationNotFound,
                    AppResource.ShareAnnotationDialogTitle, AppResource.Ok);
                return false;
            }
        }

        /// <summary>
        /// Same save-then-share logic as the private overload, for callers that already hold the
        /// annotation and its upload reference; annotation must not be null because its Id is read
        /// inside the save call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Share(AnnotationModel annotation, UserFileRefModel userFileRef)
        {
            var valueTask = await _sharePlatform.RunAsync(a => a.Save(new ShareInfo { Link = new LinkModel { LinkType = LinkType.Annotation, ResourceRef = annotation.Id } }));
            return valueTask.Error == null
                ? await ShareAnnotationAndSync(annotation, valueTask.Result)
                : await ShareAnnotationForNormalItem(annotation, userFileRef);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareAnnotationForNormalItem(AnnotationModel annotation,
            UserFileRefModel userFileRef)
        {
            // success stays false unless the user agrees, the copied reference is created and its
            // share record is saved; every other exit returns false.
            bool success = false;

            // Some annotations are of normal messages
            if (annotation.ResourceType == (int)LinkType.Uploads && !userFileRef.IsReceived)
            {
                var result = await _dialogService.ShowAsync(AppResource.ShareUploadDialogContent, AppResource.ShareUploadDialogTitle,
                    AppResource.Share, AppResource.Cancel);
                // A null dialog result and a false one, such as cancel, both fall through and
                // leave success false.
                if (result.HasValue)
                {
                    if (result.Value)
                    {
                        // USER GAVE PERMISSION

                        // Ideally, you do not want to copy an annotation and instead create a new one. 
                        // But this is not supported by the backend, yet. And we don't want to explain our users 
                        // that this copy of the user file might get lost if you synchronize your instruments with
                        // the backend (because that's the current logic with userFileReferences and mappings from guid to ref).
                        // So, in the future, we need to substitute this piece of code with some server-side code which
                        // creates a new item (if it's a normal item) and otherwise get's refs from already synchronized 
                        // user files.

                        var copyUserFileRef = await _uploadService.Refer(new UserFileReferenceModel
                            { OwnerUserRef = userFileRef.OwnerUserRef, UserFileId = userFileRef.UserFileId,
                                Title = userFileRef.Title });
                        // Refer creates a new reference to the same user file with the same owner
                        // and title; a null UserFileRef marks failure and shows the returned
                        // message, or a generic one if none came back.
                        if (copyUserFileRef.UserFileRef != null)
                        {
                            var copiedFileRef = copyUserFileRef.UserFileRef;
                            var shareResult = await _sharePlatform.RunAsync(async a =>
                                                  await a.Save(new ShareInfo { Link = new LinkModel { LinkType = LinkType.Uploads, ResourceRef = copiedFileRef.Id } }));
                            // If saving the copy's share record fails, the method returns false
                            // without a dialog.
                            if (shareResult.Error == null)
                            {
                                var shareInfo = shareResult.Result;
                                success = await ShareForNewItemAndSync(copiedFileRef, shareInfo);
                                // This message appears whenever the save worked, even if the
                                // provider reported no share; only success reflects the provider's
                                // answer.
                                await _dialogService.ShowAsync(AppResource.AddUploadToLibraryMessage,
                                    AppResource.ShareUpload, AppResource.Ok);
                            }
                        }
                        else
                        {
                            await _dialogService.ShowError(copyUserFileRef.ExtendedErrorMessage ?? AppResource.ServerRequestHasFailed);
                        }
                    }
                }
            }

            return success;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareUserFileAndSync(
            UserFileRefModel userFileRef,
            ShareInfo shareInfo)
        {
            // The saved share's link ResourceRef wins over the upload's own Id; for example, a
            // ShareInfo whose Link is null falls back to userFileRef.Id, while the share id always
            // comes from shareInfo.
            ShareModel share = SharingExtentions.CreateShareModel(LinkType.Uploads, shareInfo.Link?.ResourceRef ?? userFileRef.Id, userFileRef.Title, shareInfo.Id);
            var shared = _shareProvider.Share(share);
            // Only this path starts the annotation sync once shared; the annotation and
            // copied-file paths do not.
            if (shared)
                InitiateAnnotationsSync();
            // Task.FromResult only wraps the result already known; nothing here waits on I/O.
            return await Task.FromResult(shared);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareForNewItemAndSync(UserFileRefModel assetRef, ShareInfo shareInfo)
        {
            // Builds the share from the copied reference's Id and Title, preferring the saved
            // link's ResourceRef as ShareUserFileAndSync does.
            ShareModel share = SharingExtentions.CreateShareModel(LinkType.Uploads, shareInfo.Link?.ResourceRef ?? assetRef.Id, assetRef.Title, shareInfo.Id);
            return await Task.FromResult(_shareProvider.Share(share));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareAnnotationAndSync(
            AnnotationModel annotation,
            ShareInfo shareInfo)
        {
            // Annotation shares use LinkType.Annotation and the annotation's title, with the same
            // ResourceRef fallback, here to annotation.Id.
            ShareModel share = SharingExtentions.CreateShareModel(LinkType.Annotation, shareInfo.Link?.ResourceRef ?? annotation.Id, annotation.Title, shareInfo.Id);
            return await Task.FromResult(_shareProvider.Share(share));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitiateAnnotationsSync()
        {
            // remove of old local ones and sync of remote 
            Task.Run(async () =>
            {
                var pageSyncService = Mvx.IoCProvider.Resolve<ISyncService<InstrumentPageAnnotationDto,
                    InstrumentPageAnnotationModel, ISyncApi<InstrumentPageAnnotationModel>>>();

                var annotationSyncService = Mvx.IoCProvider.Resolve<ISyncService<InstrumentAnnotationDto,
                    InstrumentAnnotationModel, ISyncApi<InstrumentAnnotationModel>>>();

                // Page annotations sync fully before instrument annotations start, since the
                // second call waits on the first.
                await pageSyncService.Sync(true);
                await annotationSyncService.Sync(true);
            });
        }
    }
}
