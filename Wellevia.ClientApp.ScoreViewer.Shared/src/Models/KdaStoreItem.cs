using System;
using Newtonsoft.Json;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using SQLite;
    using Wellevia.ClientApp.ScoreViewer.Shared.Interfaces;
    using Wellevia.ClientApp.ScoreViewer.Shared.Services;

    /// <summary>
    /// Debugger shows "Title: Id" without quotes, for spotting items in watch windows.
    /// </summary>
    [DebuggerDisplay("{Title,nq}: {Id,nq}")]
    public class KdaStoreItem : Entity
    {
        public int? Version { get; set; }

        public string Content { get; set; }

        public DateTime ExpireTime { get; set; }

        public DateTime? LastViewed { get; set; }

        public DateTime? QueuedAt { get; set; }

        public string Title { get; set; }

        public string Cover { get; set; }

        public string Instrumentation { get; set; }

        public string InstrumentationIcons { get; set; }

        public string Publisher { get; set; }

        public string PublisherId { get; set; }

        public string Genre { get; set; }

        public string Opus { get; set; }

        public string Artist { get; set; }

        public bool IsLocalUpload { get; set; }

        public string IpAddress { get; set; }

        /// <summary>
        /// Kept as a column so existing rows still map; read DownloadStatus instead.
        /// </summary>
        [Obsolete("Do not use this property")]
        public bool IsDownloaded { get; set; }

        public int DownloadStatus { get; set; }

        public string DownloadError { get; set; }

        /// <summary>
        /// Failed download attempts of the background downloader since the last success.
        /// </summary>
        public int RetryCount { get; set; }

        public bool IsOfflineAvailable { get; set; }

        public string TokenId { get; set; }

        public string CampaignId { get; set; }

        public string WatermarkText { get; set; }

        public DateTime PreviewTokenExpireTime { get; set; }

        public string UserFileRefId { get; set; }

        public int ResourceType { get; set; }

        /// <summary>
        /// The score the item belongs to, when it is not the item itself.
        /// </summary>
        public string ScoreId { get; set; }

        public bool IsScore { get; set; }

        public bool IsPlugIn { get; set; }

        public bool IsGraphicsOnly { get; set; }

        /// <summary>
        /// Null until the server has said whether the user may open the item.
        /// </summary>
        public bool? CanAccess { get; set; }

        public bool IsWelleviaPlus { get; set; }

        public bool IsSubscribed { get; set; }

        public bool IsOpened { get; set; }

        public int PageCount { get; set; }

        /// <summary>
        /// How many of the pages are fetched first, as a preview, before the rest.
        /// </summary>
        public int PreviewPagesCount { get; set; }

        /// <summary>
        /// The item's pages, each with whether the user may see it; not kept in the database.
        /// </summary>
        [Ignore]
        public List<Page> Pages { get; set; }

        /// <summary>
        /// A preview's pages are a sample of the score.
        /// </summary>
        public bool IsSample => ResourceType == (int)global::Wellevia.Shared.LinkType.Preview;

        [Ignore]
        public List<global::Wellevia.Shared.GenreModel> Genres { get; set; }

        [Ignore]
        public List<global::Wellevia.Shared.BandModel> Bands { get; set; }

        [Ignore]
        public List<global::Wellevia.Shared.InstrumentSimpleModel> Instruments { get; set; }

        public void StoreOffline()
        {
            IsOfflineAvailable = true;
            // ExpireTime is set from local time, so it is compared against local time; storing for
            // offline use always pushes expiry 90 days past now, even if it was later.
            ExpireTime = DateTime.Now.AddDays(90);
        }
    }

    public class LayerDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// A layer that is drawn on but not yet saved under a name.
        /// </summary>
        public bool IsProvisional { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public IList<BookMarkDto> Bookmarks { get; set; }

        /// <summary>
        /// A course layer's kind, owner, score, shown and expiry dates and sync state.
        /// </summary>
        public string LayerType { get; set; }

        public string OwnerId { get; set; }

        public string ScoreId { get; set; }

        public DateTime? DisplayDate { get; set; }

        public DateTime? Expires { get; set; }

        public DateTime? SyncedDate { get; set; }

        public int Version { get; set; }
    }

    public class LayoutModeSettings : Entity
    {
        public int LayoutMode { get; set; }
    }

    public class PenSettingsDto : Entity
    {
        /// <summary>
        /// Unique makes SQLite reject a second row with the same pen id, so there is at most one
        /// settings row per pen.
        /// </summary>
        [Unique]
        public int SelectedPenId { get; set; }

        public string Color { get; set; }

        public double StrokeWidth { get; set; }

        /// <summary>
        /// Byte range limits opacity to 0–255.
        /// </summary>
        public byte Alpha { get; set; }

        /// <summary>
        /// The tool the settings were last saved for, and the blend mode each tool draws with.
        /// </summary>
        public PenMode CurrentPenMode { get; set; }

        public SkiaSharp.SKBlendMode PenBlendMode { get; set; }

        public SkiaSharp.SKBlendMode HighlighterBlendMode { get; set; }

        public SkiaSharp.SKBlendMode EraserBlendMode { get; set; }

        public SkiaSharp.SKBlendMode TextBlendMode { get; set; }

        public double EraserSelectedSize { get; set; }

        public bool IsPenMode => CurrentPenMode == PenMode.Default;

        public bool IsHighlighterMode => CurrentPenMode == PenMode.Highlighter;

        public bool IsTextMode => CurrentPenMode == PenMode.Text;
    }

    /// <summary>
    /// All storage behaviour comes from the generic SQLite store; this type only binds it to preset
    /// symbols and the interface.
    /// </summary>
    public class PresetSymbolDataStore : SqliteDataStore<PresetSymbolStoreItem>, IPresetSymbolDataStore
    {
        public System.Threading.Tasks.Task<PresetSymbolStoreItem> GetFirstFeaturedItemAsync()
            => GetFirstItemAsync(t => t.IsFeatured);
    }

    public class PresetSymbolStoreItem : Entity
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public bool IsFeatured { get; set; }

        public string SvgPath { get; set; }

        public string PresetSymbolCategoryRef { get; set; }

        /// <summary>
        /// Null means no position in that ordering.
        /// </summary>
        public int? FeaturedDisplayOrder { get; set; }

        public int? CategoryDisplayOrder { get; set; }
    }

    public class PresetToolWindowSettings : Entity
    {
        public string Color { get; set; }

        public int Size { get; set; }

        public bool IsFeatured { get; set; }

        public string SvgPath { get; set; }

        public string PresetSymbolId { get; set; }

        public int SelectedTab { get; set; }

        public bool InvertedMode { get; set; }

        /// <summary>
        /// The order the symbol lists are sorted by, and the direction.
        /// </summary>
        public int SortBy { get; set; }

        public int Sequence { get; set; }

        /// <summary>
        /// Ids of the user's favourite symbols, as loaded with the settings (kept by the user
        /// profile, not in this row).
        /// </summary>
        [Ignore]
        public List<string> FavoritePresetSymbols { get; set; }

        /// <summary>
        /// The colour and size changes made in this session.
        /// </summary>
        [Ignore]
        public PresetSymbolChangeHistory ChangeHistory { get; } = new PresetSymbolChangeHistory();
    }

    public class PreviewTokenSettingsModel
    {
        public bool AnnotationOff { get; set; }

        public bool BookmarksOff { get; set; }

        public bool StoreOfflineOff { get; set; }

        /// <summary>
        /// Read as a duration, not an end time; the item's PreviewTokenExpireTime holds an absolute
        /// time.
        /// </summary>
        public TimeSpan TokenDuration { get; set; }

        public bool TutorialsAutomaticOpeningOff { get; set; }

        public string WatermarkText { get; set; }
    }

    public class PreviewTrackingDto : TrackingDto
    {
        public string PreviewTokenRef { get; set; }
    }

    public class PrintProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Values are stored as given with no range check, so cachedPages may exceed totalPages and
        /// either may be zero or negative.
        /// </summary>
        public PrintProgressEventArgs(int totalPages, int cachedPages)
        {
            TotalPages = totalPages;
            CachedPages = cachedPages;
        }

        public int TotalPages { get; }

        public int CachedPages { get; }
    }

    public class SyncInfo : Entity
    {
        /// <summary>
        /// One row per EntityType records when that type was last synced.
        /// </summary>
        public DateTime LastSync { get; set; }

        public string EntityType { get; set; }
    }
}
