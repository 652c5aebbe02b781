using System;
using System.Threading.Tasks;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Opens and saves user uploads linked from a playlist.
    /// </summary>
    public class ScoreUploadInPlaylistLinkPreparer : IScoreLinkTypePreparer
    {
        private readonly IKdaItemDataStore _kdaItemDatastore;
        private readonly IUploadService _uploadService;
        private readonly IMvxLog _log;

        public ScoreUploadInPlaylistLinkPreparer(IUploadService uploadService, IKdaItemDataStore kdaItemDatastore, IMvxLog log)
        {
            _uploadService = uploadService;
            _kdaItemDatastore = kdaItemDatastore;
            _log = log;
        }

        public async Task<ScoreRequest> GetScoreRequest(ScoreOpenInfoModel info)
        {
            // Unlike instrument links, the raw link value is parsed first; the parsed value
            // becomes the request id.
            var parsedLinkValue = UrlResourceParser.ParseKnownTypeLinkValue(info.LinkTypeValue);

            var file = await _uploadService.DownloadUploadFileByResourceId<UserFileRefModel>(parsedLinkValue);
            return new ScoreRequest(LinkType.UploadInPlaylist, parsedLinkValue, file);
        }

        /// <summary>
        /// Saves the upload again only when a local copy exists and its version differs from the
        /// stored edition version; returns true only when it did.
        /// </summary>
        public async Task<bool> SetModelModifiedAsync(KdaSettings settings, object model)
        {
            // A wrong model type is thrown to the caller before the try block, so it is not logged
            // and swallowed.
            if (!(model is UserFileRefModel score))
            {
                throw new InvalidCastException(
                    $"Model should be of {typeof(UserFileRefModel)} type but is of {model.GetType()}");
            }

            try
            {
                var kdaStoreItem = await _kdaItemDatastore.GetByIdAsync(settings.ResourceUid);
                if (kdaStoreItem != null && score.Version != kdaStoreItem.EditionVersion)
                {
                    _log.Debug($"Score has version={score.Version}");
                    await _kdaItemDatastore.PersistUploadInPlaylistAsync(settings.ResourceUid, score);
                    return true;
                }
            }
            catch (Exception exception)
            {
                //we don't want to break the viewer because of a save error (diskspace etc)
                _log.Error(exception);
            }

            return false;
        }
    }
}
