/*
 * Fetches an edition, its parts and the edition behind an instrument through the edition platform
 * API, each call running a lambda against IEditionApi via IPlatformInvoke. GetModel and GetParts
 * pick between the work-title route and the plain id route from the PartsSource they are given.
 * GetParts is the one method that handles failure: it logs a PlatformInvokeException with the id
 * it was asked for and rethrows, and it turns a null answer into an empty list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public class PartsProvider : IPartsProvider
    {
        private readonly IPlatformInvoke<IEditionApi> _editionPlatform;
        private readonly IUserProfileManager _userProfileManager;
        private readonly IMvxLog _logger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PartsProvider(IPlatformInvoke<IEditionApi> editionPlatform,
            IUserProfileManager userProfileManager)
        {
            _editionPlatform = editionPlatform;
            _userProfileManager = userProfileManager;
            // The logger comes from the IoC container, not the constructor, so the log provider
            // must be registered first.
            _logger = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<PartsProvider>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<EditionModel> GetModel(PartsSource partsSource, string id)
        {
            // A work title id is resolved to its edition by the worktitle route.
            return partsSource == PartsSource.Worktitle
                ? _editionPlatform.Invoke(a => a.GetByWorktitle(id))
                : _editionPlatform.Invoke(a => a.Get(id));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<IList<InstrumentModel>> GetParts(string editionId, PartsSource partsSource)
        {
            try
            {
                // With PartsSource.Worktitle the editionId argument goes to the work-title route
                // unchanged, so in that case callers pass a work title id under this name.
                var parts = partsSource == PartsSource.Worktitle
                    ? await _editionPlatform.Invoke(a => a.GetPartsByWorktitle(editionId))
                    : await _editionPlatform.Invoke(a => a.GetParts(editionId));
                // A null result becomes an empty list, so callers can enumerate the parts without
                // checking for null.
                return parts ?? new List<InstrumentModel>();
            }
            catch (PlatformInvokeException ex)
            {
                _logger.ErrorException($"Loading the parts of {editionId} failed", ex);
                // A bare rethrow keeps the original stack trace; any other exception type is not
                // caught here and reaches the caller unlogged.
                throw;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<InstrumentEditionModel> GetInstrumentEdition(string instrumentId)
        {
            // There is no null handling or logging here, so whatever the API call returns or
            // throws goes straight to the caller.
            return _editionPlatform.Invoke(a => a.GetEditionByInstrument(instrumentId));
        }
    }
}
