/*
 * Fills the KdaSettings the score viewer opens with, starting from a NavLink. SetMode records the
 * link in _navLink, sets fields common to every link, then hands off by link kind to a preparer
 * that calls IPreviewService and copies the result into the settings. The instance keeps _navLink
 * between those steps, so preparers read the link SetMode stored. SetKdaSettingsAsync and the
 * upload step clear it afterwards, and overlapping calls on one instance would share it.
 */
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Constants;
using Wellevia.ClientApp.Core.Models.StreamTokens;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.PreviewScore
{
    public class ScoreViewerModeManager : IScoreViewerModeManager
    {
        private readonly ICryptoService _cryptoService;
        private readonly IPreviewService _previewService;

        /// <summary>
        /// Holds the link of the preparation in progress; the preview and upload steps read it,
        /// then set it to null.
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
        /// Sets how the viewer opens the link (its source, first page and layer; a preview is
        /// temporary), then prepares it by its kind: an upload, a preview, or a score opened through
        /// its stream token.
        /// </summary>
        public async Task SetMode(NavLink navLink, KdaSettings kdaSettings)
        {
            _navLink = navLink;
            // A preview's instrument ref is preferred; the link id is the fallback, also when a
            // preview carries no ref.
            kdaSettings.InstrumentRef = (navLink as PreviewNavLink)?.InstrumentRef ?? navLink.Link;
            // Only InstrumentVersion links count as published, and the preparers pass this flag on
            // as isInstrumentVersion.
            kdaSettings.IsInstrumentPublished = navLink.LinkType == LinkType.InstrumentVersion;
            // Instrument, InstrumentVersion, Annotation and any other type not listed fall to
            // Publisher.
            kdaSettings.Source = navLink.LinkType switch
            {
                LinkType.Preview => ScoreSourceType.Preview,
                LinkType.LocalUploads => ScoreSourceType.LocalUpload,
                LinkType.Uploads or LinkType.UploadInPlaylist => ScoreSourceType.UserFileRef,
                _ => ScoreSourceType.Publisher
            };
            kdaSettings.IsTemporary = navLink.IsPreview;
            // Non-instrument links start at page 0; layers come from instrument or upload links
            // and are null for others.
            kdaSettings.StartingPage = (navLink as InstrumentNavLink)?.StartingPage ?? 0;
            kdaSettings.LayerId = (navLink as InstrumentNavLink)?.LayerId ?? (navLink as UploadNavLink)?.LayerId;
            // Cleared so that only the preview path, through CanPreviewInstrument, sets a config
            // for this open.
            kdaSettings.Config = null;

            switch (navLink)
            {
                case UploadNavLink _:
                    await PrepareUploadedInstrumentAccessAsync(navLink, kdaSettings);
                    break;
                case PreviewNavLink _:
                    await PreparePreviewShareAccessAsync(kdaSettings);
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
                // No server call is made: the upload link becomes an instrument link with the same
                // id, title and artist.
                var instrumentNavLink = await _previewService.PrepareInstrumentUploadAttemptAccessAsync(link);

                await SetUploadedInstumentRelevantPropertiesAsync(kdaSettings, instrumentNavLink, link.Link, link);
            }
        }

        public async Task PrepareInstrumentAccessAsync(
            KdaSettings kdaSettings)
        {
            // The preparation runs through Task.Run. When reached from SetMode, _navLink is not a
            // PreviewNavLink here, so only the result's settings fields are copied and the
            // Instrument link type is not applied.
            await SetKdaSettingsAsync(Task.Run(() => _previewService.PrepareInstrumentAccess(kdaSettings.InstrumentRef, kdaSettings.IsInstrumentPublished)), kdaSettings, LinkType.Instrument);
        }

        public async Task PreparePreviewShareAccessAsync(
            KdaSettings kdaSettings)
        {
            // kdaSettings is passed so the preview settings can set Config. Afterwards the preview
            // link is stamped LinkType.Preview, and its fields overwrite those SetMode set.
            await SetKdaSettingsAsync(_previewService.CanPreviewInstrument(
                    kdaSettings,
                    _navLink as PreviewNavLink,
                    kdaSettings.InstrumentRef, kdaSettings.IsInstrumentPublished), kdaSettings, LinkType.Preview);
        }
        
        /// <summary>
        /// Decrypts the settings' stream token into a link and copies that link's fields when it is
        /// a PreviewNavLink; a null link copies nothing. No preparation task runs, so no result
        /// fields are copied and the link type stays as the token gave it.
        /// </summary>
        public async Task PrepareViralShareAccessAsync(KdaSettings kdaSettings)
        {
            WelleviaStreamTokenModel welleviaStream = _cryptoService.DecryptStreamToken<WelleviaStreamTokenModel>(kdaSettings.StreamToken);
            
            _navLink = WelleviaNavLink.FromWelleviaInstrumentToken(welleviaStream);

            await SetKdaSettingsAsync(default,  kdaSettings);
        }

        /// <summary>
        /// The upload's link id ends up in Ref, LinkId, InstrumentVersionRef and
        /// PendingInstrumentVersionGuid, since the instrument link was built from it. The layer and
        /// page from SetMode are overwritten with the active score layer and page 0.
        /// </summary>
        private async Task SetUploadedInstumentRelevantPropertiesAsync(KdaSettings kdaSettings, InstrumentNavLink instrumentNavLink, string guid, UploadNavLink link)
        {
            kdaSettings.IsInstrumentVersion = true;
            kdaSettings.Ref = instrumentNavLink.Link;
            kdaSettings.LinkType = LinkType.Uploads;
            kdaSettings.Title = instrumentNavLink.Title;
            kdaSettings.ArtistName = instrumentNavLink.ArtistName;
            kdaSettings.LayerId = LayerId.WelleviaActiveScoreLayer.ToString();
            kdaSettings.StartingPage = 0;
            kdaSettings.LinkId = guid;
            kdaSettings.KdaUserAnnotationMode = _navLink is InstrumentNavLink;
            kdaSettings.EncapsulatedUserAnnotationMode = (_navLink as EncapsulatedUserLayersNavLink)?.IsOwnerOrCollaborator ?? false;
            kdaSettings.InstrumentVersionRef = guid;
            // Owners and collaborators of encapsulated user layers open in EncapsulateUserLayers
            // mode; every other upload opens as a local uploaded instrument.
            kdaSettings.Mode = kdaSettings.EncapsulatedUserAnnotationMode
                ? KdaMode.EncapsulateUserLayers
                : KdaMode.LocalUploadedInstrument;
            kdaSettings.OriginalInstrumentUri = link.OriginalInstrumentUri;
            kdaSettings.ResultingInstrumentVersionModel = link.ResultingInstrumentVersionModel;
            kdaSettings.PendingInstrumentVersionGuid = link.Link;

            _navLink = null;
        }
        
        /// <summary>
        /// A null task is treated as no result, and five fields come from the result's settings
        /// when present. A preview link then gets linkType stamped, when given, before its fields
        /// are copied, so kdaSettings.LinkType reflects the stamped value.
        /// </summary>
        private async Task SetKdaSettingsAsync(Task<OpenInstrumentResult> task, KdaSettings kdaSettings, LinkType? linkType = null)
        {
            OpenInstrumentResult instrumentResult = task == null ? null : await task;

            if (instrumentResult?.KdaSettings != null)
            {
                kdaSettings.Ultimatum = instrumentResult.KdaSettings.Ultimatum;
                kdaSettings.TelemetryContext = instrumentResult.KdaSettings.TelemetryContext;
                kdaSettings.IsInstrumentVersion = instrumentResult.KdaSettings.IsInstrumentVersion;
                kdaSettings.KdaUserAnnotationMode = instrumentResult.KdaSettings.KdaUserAnnotationMode;
                kdaSettings.EncapsulatedUserAnnotationMode = instrumentResult.KdaSettings.EncapsulatedUserAnnotationMode;
            }

            if (_navLink is PreviewNavLink previewNavLink)
            {
                if (linkType.HasValue)
                {
                    previewNavLink.LinkType = linkType.Value;
                }
                
                kdaSettings.BranchName = previewNavLink.BranchName;
                kdaSettings.AuthorizationTokenType = previewNavLink.AuthorizationTokenType;
                kdaSettings.AccessToken = previewNavLink.AccessToken;
                kdaSettings.AccessKey = previewNavLink.AccessKey;
                kdaSettings.InstrumentRef = previewNavLink.InstrumentRef;
                kdaSettings.LinkType = previewNavLink.LinkType;
                kdaSettings.Title = previewNavLink.Title;
                kdaSettings.ArtistName = previewNavLink.ArtistName;
                // A missing starting page on the preview link opens at page 0, and Ref and
                // InstrumentRef both take the preview's instrument ref.
                kdaSettings.StartingPage = previewNavLink.StartingPageIndex ?? 0;
                kdaSettings.InstrumentVersionRef = previewNavLink.InstrumentVersionRef;
                kdaSettings.Ref = previewNavLink.InstrumentRef;
                kdaSettings.IsUnavailable = previewNavLink.IsUnavailable;
                kdaSettings.Mode = previewNavLink.Mode;
            }

            _navLink = null;
        }
    }
}
