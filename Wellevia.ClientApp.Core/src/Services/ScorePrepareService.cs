/*
 * Routes score loading and saving by link type to a preparer registered in a fixed map.
 * LoadResourceModelAsync turns an unknown link type, an unmapped type or a FileNotFoundException
 * into an error ScoreRequest rather than throwing. SaveModifiedResourceAsync throws
 * UnsupportedLinkTypeException for an unmapped type or a missing file and otherwise returns the
 * preparer's result. Other exceptions from a preparer pass through both methods.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Shared;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services
{
    public class ScorePrepareService : IScorePrepareService
    {
        private readonly IMvxLog _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<ScorePrepareService>();
        private readonly IEditionService _editionService;
        private readonly IUploadService _uploadService;
        private readonly IKdaItemDataStore _kdaItemDatastore;
        private readonly IDiskSpaceService _diskSpaceService;

        /// <summary>
        /// Built once in the constructor and only read afterwards.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<LinkType, IScoreLinkTypePreparer> _linkLoaders;

        public ScorePrepareService(
            IEditionService editionService,
            IKdaItemDataStore kdaItemDataStore,
            IDiskSpaceService diskSpaceService,
            IUploadService uploadService)
        {
            _editionService = editionService;
            _diskSpaceService = diskSpaceService;

            _kdaItemDatastore = kdaItemDataStore;
            _uploadService = uploadService;

            // Only these two link types are supported; any other type fails to open and throws on
            // save.
            _linkLoaders = new System.Collections.Generic.Dictionary<LinkType, IScoreLinkTypePreparer>
            {
                {
                    LinkType.Instrument,
                    new ScoreInstrumentLinkPreparer(editionService, kdaItemDataStore, _log)
                },
                {
                    LinkType.UploadInPlaylist,
                    new ScoreUploadInPlaylistLinkPreparer(_uploadService, _kdaItemDatastore, _log)
                },
            };
        }

        public async Task<ScoreRequest> LoadResourceModelAsync(ScoreOpenInfoModel openInfo)
        {
            var success = false;

            if (openInfo.LinkType != LinkType.Unknown)
            {
                try
                {
                    // success is false for any type absent from the map, which gives the error
                    // result below.
                    success = _linkLoaders.TryGetValue(openInfo.LinkType, out var loader);

                    if (success)
                    {
                        return await loader.GetScoreRequest(openInfo);
                    }

                    return ScoreRequest.FromError(ScorePrepareError.LinkTypeError);
                }
                catch (FileNotFoundException)
                {
                    return ScoreRequest.FromError(ScorePrepareError.LinkTypeError);
                }
            }

            // LinkType.Unknown skips the lookup entirely and lands here.
            return ScoreRequest.FromError(ScorePrepareError.LinkTypeError);
        }

        public Task PrepareModelForSavingAsync(KdaSettings settings, object model)
        {
            // Hands the model back unchanged as an already completed task; nothing is changed
            // before saving.
            return Task.FromResult(model);
        }

        public async Task<bool> SaveModifiedResourceAsync(ScoreRequest scoreRequest, KdaSettings settings)
        {
            var linkType = scoreRequest.LinkType;

            try
            {
                if (_linkLoaders.TryGetValue(linkType, out var foundLoader))
                {
                    // The preparer's true or false tells whether the local store item was
                    // rewritten.
                    return await foundLoader.SetModelModifiedAsync(settings, scoreRequest.ResourceModel);
                }

                throw new UnsupportedLinkTypeException($"LinkType {linkType} not supported");
            }
            catch (FileNotFoundException)
            {
                // A missing file is reported as an invalid model; the FileNotFoundException is not
                // kept as the inner exception.
                throw new UnsupportedLinkTypeException("Invalid Model");
            }
        }
    }
}
