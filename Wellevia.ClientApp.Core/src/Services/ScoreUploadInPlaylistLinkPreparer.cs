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
            // The link value is the id of the shared upload reference and becomes the request id.
            var parsedLinkValue = info.ResourceId;

            var file = await _uploadService.GetUploadInfo(parsedLinkValue);
            return new ScoreRequest(LinkType.UploadInPlaylist, parsedLinkValue, file);
        }

        /// <summary>
        /// Saves the upload again only when a local copy exists and its title, artist or instrument
        /// differ from the stored item; returns true only when it did.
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
                var kdaStoreItem = await _kdaItemDatastore.GetItemAsync(settings.Model?.Id);
                if (kdaStoreItem != null && (score.Title != kdaStoreItem.Title || score.Artist != kdaStoreItem.Artist || score.Instrument != kdaStoreItem.Instrumentation))
                {
                    _log.Debug($"Upload changed: {score.Title}");
                    kdaStoreItem.Title = score.Title;
                    kdaStoreItem.Artist = score.Artist;
                    kdaStoreItem.Instrumentation = score.Instrument;
                    kdaStoreItem.UserFileRefId = score.Id;
                    await _kdaItemDatastore.AddOrUpdateItemAsync(kdaStoreItem);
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
