using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    /// <summary>
    /// Fills KdaSettings for the score viewer from preview results and a per-call nav link held in
    /// _navLink, which each path clears when done.
    /// </summary>
    public class ScoreViewerModeManager : IScoreViewerModeManager
    {
        private readonly ICryptoService _cryptoService;
        private readonly IPreviewService _previewService;

        /// <summary>
        /// Holds state between calls, so one instance should not prepare two links at the same
        /// time.
        /// </summary>
        private NavLink _navLink;

        public ScoreViewerModeManager(
            ICryptoService cryptoService, 
            IPreviewService previewService)
        {
            _cryptoService = cryptoService;
            _previewService = previewService;
        }

        /// <summary>
        /// Sets how the viewer opens the link: its source, first page and layer; a preview is
        /// temporary.
        /// </summary>
        public async Task SetMode(NavLink navLink, KdaSettings kdaSettings)
        {
            _navLink = navLink;
            switch (navLink)
            {
                case UploadNavLink _:
                    await PrepareUploadedInstrumentAccessAsync(navLink, kdaSettings);
                    break;
                case PreviewNavLink previewNavLink:
                    await PreparePreviewShareAccessAsync(previewNavLink, kdaSettings);
                    break;
                default:
                    await PrepareInstrumentAccessAsync(kdaSettings);
                    break;
            }
        }

        public async Task PrepareUploadedInstrumentAccessAsync(
            NavLink navLink, 
            KdaSettings kdaSettings)
        {
            if (navLink is UploadNavLink link)
            {
                await SetUploadedInstumentRelevantPropertiesAsync(kdaSettings, link);
            }
        }

        public async Task PrepareInstrumentAccessAsync(
            KdaSettings kdaSettings)
        {
            var instrumentNavLink = _navLink as InstrumentNavLink;
            var result = _navLink == null
                ? null
                : await _previewService.CanOpenInstrument(_navLink.Id?.ToString(), instrumentNavLink?.StartingPage, instrumentNavLink?.LayerId, _navLink.LinkType, false, null, kdaSettings);
            await SetKdaSettingsAsync(result, kdaSettings, LinkType.Instrument);
        }

        public async Task PreparePreviewShareAccessAsync(
            PreviewNavLink previewNavLink,
            KdaSettings kdaSettings)
        {
            await SetKdaSettingsAsync(await _previewService.CanPreviewInstrument(
                    kdaSettings,
                    previewNavLink,
                    previewNavLink.InstrumentRef,
                    false), kdaSettings, LinkType.Preview);
        }

        private Task SetUploadedInstumentRelevantPropertiesAsync(KdaSettings kdaSettings, UploadNavLink link)
        {
            kdaSettings.Source = link.LinkType == LinkType.LocalUploads
                ? ScoreSourceType.LocalUpload
                : ScoreSourceType.UserFileRef;
            kdaSettings.LayerId = link.LayerId;
            kdaSettings.StartingPage = 0;
            kdaSettings.IsTemporary = false;

            _navLink = null;
            return Task.CompletedTask;
        }
        
        private Task SetKdaSettingsAsync(OpenInstrumentResult instrumentResult, KdaSettings kdaSettings, LinkType? linkType = null)
        {
            // Only a successful result's link is used; otherwise the link given to SetMode is.
            if (instrumentResult?.IsSuccessful == true && instrumentResult.Link != null)
            {
                _navLink = instrumentResult.Link;
            }

            if (_navLink is PreviewNavLink previewNavLink)
            {
                // An explicit link type overrides the one on the nav link.
                if (linkType.HasValue)
                {
                    previewNavLink.LinkType = linkType.Value;
                }

                kdaSettings.Source = ScoreSourceType.Preview;
                kdaSettings.IsTemporary = true;
                kdaSettings.StartingPage = 0;
            }
            else if (_navLink is InstrumentNavLink instrumentNavLink)
            {
                kdaSettings.Source = ScoreSourceType.Publisher;
                kdaSettings.StartingPage = instrumentNavLink.StartingPage;
                kdaSettings.LayerId = instrumentNavLink.LayerId;
            }

            _navLink = null;
            return Task.CompletedTask;
        }
    }
}
