using System;
using System.Threading.Tasks;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
    /// <summary>
    /// Controls the render surface; InitSurface comes before any rendering and ReleaseSurface ends
    /// it.
    /// </summary>
    public interface IRenderingService {
        void InitSurface(IRenderingSurfaceProvider renderingSurfaceProvider);

        void ReleaseSurface();

        void RequestRendering();

        /// <summary>
        /// Queues an action to run after the next rendering pass.
        /// </summary>
        void BeginInvokeAfterRendering(Action action);

        Task BeginInvokeAfterRenderingAsync(Action action);

        bool UseSnapshotForZooming { get; set; }

        bool LensBufferizationRequired { get; set; }

        RenderingMode RenderingMode { get; set; }

        void ResetViewport();

        void HideLens();

        void ShowSelection(DrawElement drawElement);

        void HideSelection();

        void ShowHints();

        /// <summary>
        /// PauseRendering and ResumeRendering are expected to be called in pairs.
        /// </summary>
        void PauseRendering();

        void ResumeRendering();

        /// <summary>
        /// Called once a lasso operation (a delete, for one) is done.
        /// </summary>
        Action LassoOperationCompleted { get; set; }

        /// <summary>
        /// Shows or hides the magnifying glass of the preset tool.
        /// </summary>
        bool MagnifyingGlassVisibility { set; }

        /// <summary>
        /// The magnifying glass follows the preset tool to the position.
        /// </summary>
        void PresetToolZoomViewPositionUpdated(SkiaSharp.SKPoint position);
    }
}
