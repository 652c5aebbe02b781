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
    /// <summary>
    /// Shares the item types the app lists as links through the share platform, and falls back to a
    /// local share when the platform call fails.
    /// </summary>
    public class ShareCommand
    {
        private readonly IDialogService _dialogService;
        private readonly IShareProvider _shareProvider;
        private readonly IMvxLog _log;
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

        /// <summary>
        /// Tries the known view model types in order and returns false for any other item,
        /// including null, so callers can treat false as "nothing shared".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ShareAnnotation(object item)
        {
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

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareMusicItem(MusicItemViewModel musicItem)
        {
            // Only an item whose model is a link goes on to the share flow.
            if (musicItem.Model?.Link is LinkModel link)
            {
                return await ShareItem(link, musicItem.Title, () => { InitiateAnnotationsSync(); });
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> SharePlaylist(ContentItemViewModel playlistItemViewModel)
        {
            if (playlistItemViewModel.Item?.Link is LinkModel link)
            {
                return await ShareItem(link, playlistItemViewModel.Title, () => { InitiateAnnotationsSync(); });
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareUploads(UploadsInfoViewModel uploadsInfoViewModel)
        {
            // Without a server-side file reference there is nothing to share, so the method
            // returns false.
            var userFileRef = uploadsInfoViewModel.Item;

            // share
            if (userFileRef != null)
            {
                var shareInfo = await SaveShareInfo(LinkType.Uploads, userFileRef.Id);
                if (shareInfo != null)
                {
                    return await ShareUserFileAndSync(userFileRef, shareInfo);
                }
                else
                {
                    // If the platform post fails, the reference is shared locally and annotation
                    // sync starts once that share completes.
                    var shared = _shareProvider.Share(CreateShareModel(LinkType.Uploads, userFileRef.Id, userFileRef.Title, null));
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
                return await Share(annotation, null);
            }
            else
            {
                await _dialogService.ShowAsync(AppResource.ShareAnnotationNotFound,
                    AppResource.ShareAnnotationDialogTitle, "OK");
                return false;
            }
        }

        /// <summary>
        /// Same flow as the private overload, but the caller supplies the annotation and file
        /// reference directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> Share(AnnotationModel annotation, UserFileRefModel userFileRef)
        {
            var shareInfo = await SaveShareInfo(LinkType.Annotation, annotation.Id);
            return shareInfo != null
                ? await ShareAnnotationAndSync(annotation, shareInfo)
                : _shareProvider.Share(CreateShareModel(LinkType.Annotation, annotation.Id, annotation.Title ?? userFileRef?.Title, null));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareItem(LinkModel link, string title, Action onShared)
        {
            var shareInfo = await SaveShareInfo(link.LinkType, link.ResourceRef);
            var shared = _shareProvider.Share(CreateShareModel(link.LinkType, link.ResourceRef, title, shareInfo?.Id));
            if (shared)
                onShared?.Invoke();
            return shared;
        }

        /// <summary>
        /// Stores the share on the server; null when the server could not be reached or refused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<ShareInfo> SaveShareInfo(LinkType linkType, string resourceRef)
        {
            try
            {
                return await _sharePlatform.Invoke2(a => a.Save(new ShareInfo
                {
                    Link = new LinkModel { LinkType = linkType, ResourceRef = resourceRef }
                }));
            }
            catch (PlatformInvokeException ex)
            {
                _log?.Warn($"share of {linkType} {resourceRef} not saved: {ex.Message}");
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ShareModel CreateShareModel(LinkType linkType, string resourceRef, string title, string shareId)
        {
            var linkParser = Mvx.IoCProvider.Resolve<IUrlLinkParser>();
            return new ShareModel
            {
                Link = linkParser.GetSaveShareLink(resourceRef, linkType),
                ResourceRef = resourceRef,
                LinkType = linkType.ToString(),
                Title = title,
                Message = shareId
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareUserFileAndSync(
            UserFileRefModel userFileRef,
            ShareInfo shareInfo)
        {
            ShareModel share = CreateShareModel(LinkType.Uploads, shareInfo.Link?.ResourceRef ?? userFileRef.Id, userFileRef.Title, shareInfo.Id);
            var shared = _shareProvider.Share(share);
            if (shared)
                InitiateAnnotationsSync();
            return await Task.FromResult(shared);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<bool> ShareAnnotationAndSync(
            AnnotationModel annotation,
            ShareInfo shareInfo)
        {
            ShareModel share = CreateShareModel(LinkType.Annotation, shareInfo.Link?.ResourceRef ?? annotation.Id, annotation.Title, shareInfo.Id);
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

                // Page annotations are synced before instrument annotations.
                await pageSyncService.PushAsync();
                await pageSyncService.PullAsync();
                await annotationSyncService.PushAsync();
                await annotationSyncService.PullAsync();
            });
        }
    }
}
