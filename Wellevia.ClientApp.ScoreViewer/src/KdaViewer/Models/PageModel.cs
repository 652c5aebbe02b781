using System.ComponentModel;
using System.Runtime.CompilerServices;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.DynamicSymbols;
using SkiaSharp;

namespace KdaViewer.Models
{
    /// <summary>
    /// Data for one score page. Width and Height give the aspect ratio used to size cells; ScaleX
    /// and ScaleY stretch the layers drawn over it.
    /// </summary>
    public class PageModel : INotifyPropertyChanged
    {
        private string _imageUrl;
        private bool _isActive;
        private bool _isSkippedPage;
        private SKRect? _originalBounds;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }
        public string PageId { get; set; }
        public int PageNumber { get; set; }
        public ScoreSourceType Source { get; set; }
        public string ImageUrl => _imageUrl;
        /// <summary>
        /// Where the page's thumbnail is, as the page list gives it; a page without one shows no
        /// thumbnail.
        /// </summary>
        public string ImageUrlThumbnail { get; set; }
        public bool IsBlankPage { get; set; }
        public bool IsSkippedPage { get; set; }
        public bool IsActive { get; set; }
        public bool IsMusicPage { get; set; }
        public string CampaignId { get; internal set; }
        public string TokenId { get; internal set; }
        public string WatermarkText { get; internal set; }
        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public SKRect TargetRect { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// The page's rectangle in its own units; its rectangle before its size last changed (the
        /// same until then), and the factor that maps annotations drawn on it onto the current
        /// size (unset until then).
        /// </summary>
        public SKRect ContentBounds => SKRect.Create(Width, Height);
        public SKRect? OriginalBounds { get => _originalBounds ?? ContentBounds; set => _originalBounds = value; }
        public float? RenderingFactor { get; set; }
        public int BitmapWidth { get; set; }
        public int BitmapHeight { get; set; }
        /// <summary>
        /// Download state of the page, kept by the score data source.
        /// </summary>
        public PageProcessStates ProcessState { get; set; }

        /// <summary>
        /// Has no body, so setting a property here raises no PropertyChanged event.
        /// </summary>
        void OnPropertyChanged(string callerName = null)
        {

        }
    }
}
