/*
 * Prepares instrument-linked scores for the viewer: opening fetches the instrument edition for the
 * resource id and wraps it in a ScoreRequest. Saving compares the edition's instrument version
 * with the local Kda item and rewrites that item when they differ. Save errors are logged and
 * turned into false so the viewer keeps running.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    internal class ScoreInstrumentLinkPreparer : IScoreLinkTypePreparer
    {
        private readonly IKdaItemDataStore _kdaItemDatastore;
        private readonly IEditionService _editionService;

        private readonly IMvxLog _log;

        public ScoreInstrumentLinkPreparer(IEditionService editionService, IKdaItemDataStore kdaItemDatastore, IMvxLog log)
        {
            _editionService = editionService;
            _kdaItemDatastore = kdaItemDatastore;
            _log = log;
        }

        /// <summary>
        /// ScoreRequest throws ArgumentNullException when the id or the fetched edition is null.
        /// </summary>
        public async Task<ScoreRequest> GetScoreRequest(ScoreOpenInfoModel info)
        {
            var scoreId = info.ResourceId;
            var model = await _editionService.GetInstrumentEdition(scoreId);

            return new ScoreRequest(LinkType.Instrument, scoreId, model);
        }

        /// <summary>
        /// Repersists the edition only when a local copy exists and its instrument version differs; returns
        /// true only when a save happened.
        /// </summary>
        public async Task<bool> SetModelModifiedAsync(KdaSettings settings, object model)
        {
            // The type check sits outside the try, so a wrong model type reaches the caller
            // instead of being logged.
            if (!(model is Wellevia.Platform.Contracts.Music.InstrumentEditionModel editionModel))
            {
                throw new InvalidCastException(
                    $"Model should be of {typeof(Wellevia.Platform.Contracts.Music.InstrumentEditionModel)} type but is of {model.GetType()}");
            }

            try
            {
                var kdaStoreItem = await _kdaItemDatastore.GetItemAsync(settings.Model?.Id);
                // The store item's Id holds the instrument version; no local item, or a matching
                // version, means nothing is saved and false is returned.
                if (kdaStoreItem != null && editionModel.Instrument?.InstrumentVersionRef != kdaStoreItem.Id)
                {
                    _log.Debug($"Score has version={editionModel.Instrument?.InstrumentVersionRef}. Repersist score");
                    // The item's Id is replaced by the new version before the write.
                    kdaStoreItem.Id = editionModel.Instrument.InstrumentVersionRef;
                    // The edition title wins; the instrument title is used when the edition or its
                    // title is null.
                    kdaStoreItem.Title = editionModel.Edition?.Title ?? editionModel.Instrument.Title;
                    kdaStoreItem.UpdatedAt = DateTime.UtcNow;
                    await _kdaItemDatastore.AddOrUpdateItemAsync(kdaStoreItem);

                    _log.Info($"Score saved. Score version={editionModel.Instrument.InstrumentVersionRef}");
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
