/*
 * Draws each frame of the score viewer onto a surface supplied through InitSurface, whose paint
 * event drives OnPaintRequested. A frame starts by stepping animations and turning the render loop
 * off, then clears the canvas to white and draws pages for the current RenderingMode through
 * RenderPages. After that it overlays any half-page-turn animation and adds frame-time and FPS
 * readouts, and NotifyRenderingCompleted restores the loop setting and runs actions queued with
 * BeginInvokeAfterRendering. RenderPages either draws the focused page and the other layout pages
 * as bitmaps or goes through a surface-sized snapshot, with placement and focus taken from the
 * page layout manager. Hint opacity and the idle-sway rendering matrix are fields changed by
 * animation callbacks and read on later frames.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Helpers;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Rendering;
using System.Threading.Tasks.Dataflow;
using Wellevia.ClientApp.ScoreViewer.Rendering.Renderers;
using Wellevia.Platform.MethodGuards;
using Wellevia.Shared;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Wellevia.ClientApp.ScoreViewer.Models.Anchors;
using Wellevia.ClientApp.ScoreViewer.Shared;
using KdaViewer.Models;

namespace Wellevia.ClientApp.ScoreViewer.Services.Rendering
{
    public partial class RenderingService : IRenderingService
    {
        private const float ScoreBufferizationZoomFactor = 3f;
        private const int MinAnimationFrameRate = 100;

        private readonly object _syncRoot;
        private readonly IScoreContext _scoreContext;
        private readonly IAnimationManager _animationManager;
        private readonly IScreenInfo _screenInfo;
        private readonly IAnnotationProvider _annotationProvider;
        private readonly IToolManager _toolManager;
        private readonly ILassoPenProcessor _lassoPenProcessor;
        private readonly IPageLayoutManager _pageLayoutManager;
        private readonly IContentBoundsService _contentBoundsService;
        private readonly IMvxLog _log;
        private readonly ReaderWriterLockSlim _dataLock;

        // Renderers

        private readonly KdaRenderer _kdaRenderer;
        private readonly AnnotationRenderer _annotationRenderer;
        private readonly PathRenderer _pathRenderer;
        private readonly FPSRenderer _fpsRenderer;
        private readonly FrametimeRenderer _frametimeRenderer;
        private readonly LensRenderer _lensRenderer;
        private readonly LassoRenderer _lassoRenderer;
        private readonly SelectionRenderer _selectionRenderer;
        private readonly HintRenderer _hintRenderer;
        private readonly PageBoundsRenderer _pageBoundsRenderer;
        private readonly HalfPageTurnsRenderer _halfPageTurnsRenderer;
        private readonly MinimapRenderer _minimapRenderer;

        // Paints

        private readonly SKPaint _emptyPagePaint;

        /// <summary>
        /// Null until InitSurface; NotifyRenderingStarted and NotifyRenderingCompleted use it
        /// directly, so painting relies on InitSurface having run first.
        /// </summary>
        private IRenderingSurfaceProvider _renderingSurfaceProvider;
        private DateTime _lastUserActivity;
        /// <summary>
        /// Surface-sized bitmap that the snapshot paths draw into and then show; it is created on
        /// the first buffered frame and erased after each use.
        /// </summary>
        private SKBitmap _fullSnapshot;
        private SKBitmap _buffer;
        private DrawElement _selectedDrawElement;
        private bool _areHintsVisible;
        /// <summary>
        /// Opacity the hint renderer draws with; HideSelection and ReleaseBuffer animate this same
        /// value.
        /// </summary>
        private float _hintOpacity;
        /// <summary>
        /// Actions to run once a frame has been drawn; NotifyRenderingCompleted drains them on the
        /// painting thread, and HandleRenderingThreadTasks also takes from this queue.
        /// </summary>
        private ConcurrentQueue<Action> _pendingTasks;
        private bool _isRenderingPaused;
        private bool _isRenderingNow;
        private bool _useRenderingLoop;
        private bool _useSnapshotForZooming;
        private bool _lensBufferizationRequired;
        private RenderingMode _renderingMode;
        /// <summary>
        /// Translation applied to snapshots; the inactivity animation moves it, and it is reset to
        /// identity when that animation completes.
        /// </summary>
        private SKMatrix _renderingMatrix = SKMatrix.Identity;
        /// <summary>
        /// The focused page's bounds on screen, mapped through the matrix of the last detailed
        /// frame.
        /// </summary>
        private SKRect _mainContentDrawingBounds;
        private string _selectionFadeAnimationId;

        /// <summary>
        /// Renderers come from the IoC container rather than the constructor, and InitRenderers needs
        /// the score context's pages to be ready at construction time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderingService(IScoreContext scoreContext, IAnimationManager animationManager, IScreenInfo screenInfo, IAnnotationProvider annotationProvider, IToolManager toolManager, ILassoPenProcessor lassoPenProcessor, IPageLayoutManager multiViewManager, IContentBoundsService contentBoundsService, IMvxLogProvider logProvider)
        {
            _syncRoot = new object();
            // Clone gives this service its own copy of the shared empty-page paint.
            _emptyPagePaint = PaintFactory.EmptyPage.Clone();
            _dataLock = new ReaderWriterLockSlim();
            _pendingTasks = new ConcurrentQueue<Action>();

            _pageLayoutManager = multiViewManager;
            _lastUserActivity = DateTime.UtcNow;
            _log = logProvider.GetLogFor<RenderingService>();

            _scoreContext = scoreContext;
            _animationManager = animationManager;
            _screenInfo = screenInfo;

            _kdaRenderer = Mvx.IoCProvider.Resolve<KdaRenderer>();
            _annotationRenderer = Mvx.IoCProvider.Resolve<AnnotationRenderer>();
            _pathRenderer = Mvx.IoCProvider.Resolve<PathRenderer>();
            _fpsRenderer = Mvx.IoCProvider.Resolve<FPSRenderer>();
            _frametimeRenderer = Mvx.IoCProvider.Resolve<FrametimeRenderer>();
            // Unlike the other renderers it is constructed here, taking the screen info and
            // RenderScoresAndAnnotations as a callback.
            _lensRenderer = new LensRenderer(screenInfo, RenderScoresAndAnnotations);
            _lassoRenderer = Mvx.IoCProvider.Resolve<LassoRenderer>();
            _selectionRenderer = Mvx.IoCProvider.Resolve<SelectionRenderer>();
            _hintRenderer = Mvx.IoCProvider.Resolve<HintRenderer>();
            _pageBoundsRenderer = Mvx.IoCProvider.Resolve<PageBoundsRenderer>();
            _halfPageTurnsRenderer = Mvx.IoCProvider.Resolve<HalfPageTurnsRenderer>();
            _minimapRenderer = Mvx.IoCProvider.Resolve<MinimapRenderer>();

            _annotationProvider = annotationProvider;
            _toolManager = toolManager;
            _lassoPenProcessor = lassoPenProcessor;
            _contentBoundsService = contentBoundsService;

            // Runs after every field is assigned, handing the score context to the KDA, annotation
            // and minimap renderers.
            InitRenderers();

            return;

            [MethodImpl(MethodImplOptions.NoInlining)]
            void InitRenderers()
            {
                _kdaRenderer.Init(scoreContext);
                _annotationRenderer.SetData(scoreContext);
                _minimapRenderer.Init(scoreContext);
            }
        }

        public bool UseSnapshotForZooming
        {
            get => _useSnapshotForZooming;
            set => _useSnapshotForZooming = value;
        }

        /// <summary>
        /// Write-only; the value reaches the surface only at the end of the next frame, in
        /// NotifyRenderingCompleted.
        /// </summary>
        public bool UseRenderingLoop
        {
            set => _useRenderingLoop = value;
        }

        /// <summary>
        /// Passed to both page-drawing paths on every frame; the snapshot path draws through
        /// _fullSnapshot only while this is true.
        /// </summary>
        public bool LensBufferizationRequired
        {
            get => _lensBufferizationRequired;
            set => _lensBufferizationRequired = value;
        }

        public RenderingMode RenderingMode
        {
            get => _renderingMode;
            set => _renderingMode = value;
        }

        /// <summary>
        /// Subscribes the size and paint handlers; from here on the provider's paint events drive
        /// OnPaintRequested.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitSurface(IRenderingSurfaceProvider renderingSurfaceProvider)
        {
            _renderingSurfaceProvider = renderingSurfaceProvider;
            _renderingSurfaceProvider.OnSurfaceSizeChanged += OnSurfaceSizeChanged;
            _renderingSurfaceProvider.OnPaintRequested += OnPaintRequested;
        }

        /// <summary>
        /// Unsubscribes the handlers but keeps the provider, so RequestRendering and
        /// HandleAnimations still reach it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseSurface()
        {
            if (_renderingSurfaceProvider != null)
            {
                _renderingSurfaceProvider.OnSurfaceSizeChanged -= OnSurfaceSizeChanged;
                _renderingSurfaceProvider.OnPaintRequested -= OnPaintRequested;
            }
        }

        /// <summary>
        /// Does nothing before InitSurface.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestRendering()
        {
            _renderingSurfaceProvider?.RequestRendering();
        }

        /// <summary>
        /// Only sets the flag, which RenderHints checks before asking for another frame; frames
        /// that the surface requests are still drawn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PauseRendering()
        {
            _isRenderingPaused = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumeRendering()
        {
            _isRenderingPaused = false;
            RequestRendering();
        }

        /// <summary>
        /// Resets through ReleaseBuffer: rendering pauses while the hint opacity animates and
        /// resumes when that animation completes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetViewport()
        {
            ReleaseBuffer();
        }

        /// <summary>
        /// The next frame reads the new matrix; no frame is requested here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetViewport(SKMatrix matrix)
        {
            _scoreContext.Matrix = matrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowLens(SKPoint position)
        {
            _lensRenderer.Show(position);

            RequestRendering();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideLens()
        {
            _lensRenderer.Hide();

            RequestRendering();
        }

        public Action LassoOperationCompleted { get; set; }

        /// <summary>
        /// Only false has an effect, hiding the lens; true leaves it as it is, and the lens is
        /// shown through ShowLens.
        /// </summary>
        public bool MagnifyingGlassVisibility
        {
            set
            {
                if (!value)
                    HideLens();
            }
        }

        public void PresetToolZoomViewPositionUpdated(SKPoint position)
        {
            ShowLens(position);
        }

        /// <summary>
        /// The element stays selected until HideSelection's fade completes or another call replaces
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowSelection(DrawElement drawElement)
        {
            _selectedDrawElement = drawElement;

            RequestRendering();
        }

        /// <summary>
        /// Cancels any earlier fade so only one runs, then animates _hintOpacity from its present
        /// value to 1 and clears the selection when the animation completes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideSelection()
        {
            _animationManager.Cancel(_selectionFadeAnimationId);

            // 0.33 seconds becomes 330 after the cast to whole milliseconds.
            var animationTime = (long)TimeSpan.FromSeconds(0.33f).TotalMilliseconds;
            var animationValue = 1.0;
            var animationSeed = _hintOpacity;

            _selectionFadeAnimationId = _animationManager.AnimateValue(animationSeed, (float)animationValue, animationTime,
                @new => { _hintOpacity = @new; },
                () => { _selectedDrawElement = null; });

            RequestRendering();
        }

        /// <summary>
        /// Does not ask for a frame; the action runs after whichever frame completes next.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginInvokeAfterRendering(Action action)
        {
            _pendingTasks.Enqueue(action);
        }

        /// <summary>
        /// Queues the action like BeginInvokeAfterRendering and asks for a frame; the task ends
        /// once the action has run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task BeginInvokeAfterRenderingAsync(Action action)
        {
            var completion = new TaskCompletionSource<bool>();
            BeginInvokeAfterRendering(() =>
            {
                // If the action throws, SetResult is not reached, the task does not complete, and
                // the exception propagates out of NotifyRenderingCompleted.
                action.Invoke();
                completion.SetResult(true);
            });
            RequestRendering();
            return completion.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyRenderingStarted()
        {
            // The loop stays off while the frame draws; NotifyRenderingCompleted sets it back from
            // UseRenderingLoop.
            _renderingSurfaceProvider.HasRenderLoop = false;

            // The animations step once a frame, before the frame reads their values.
            _animationManager.ProcessAnimations();

            _isRenderingNow = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyRenderingCompleted()
        {
            _isRenderingNow = false;

            _renderingSurfaceProvider.HasRenderLoop = _useRenderingLoop;

            // Dequeues until the queue is empty, so actions queued by an action during this drain
            // also run in the same pass.
            while (_pendingTasks.TryDequeue(out var action))
            {
                action.Invoke();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSurfaceSizeChanged(object sender, SKSize e)
        {
            // The content bounds service recomputes the layout from the Y offset it already holds.
            _contentBoundsService.HandleWindowSizeChange(_contentBoundsService.CurrentDeltaYOffset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPaintRequested(object sender, SKPaintGLSurfaceEventArgs e)
        {
            // A zero or negative size skips the whole frame, including the start and completion
            // steps, so queued actions wait for a frame that actually draws.
            if (e.Info.Width <= 0 || e.Info.Height <= 0)
            {
                return;
            }

            NotifyRenderingStarted();

            // Started after the animations have stepped, so the frame time shown excludes
            // ProcessAnimations and the readouts themselves.
            var frameStopwatch = Stopwatch.StartNew();
            var canvas = e.Surface.Canvas;
            var surfaceRect = new SKRect(0, 0, e.Info.Width, e.Info.Height);

            // Restores the canvas state saved here when the method returns, undoing the clips and
            // matrices set below.
            using var canvasSaver = new SKAutoCanvasRestore(canvas);

            // Clear canvas

            canvas.Clear(SKColor.Parse(ColorConstants.WhiteColor));

            // Render pages

            SKRect renderRect, extraRect;
            SKMatrix extraClipTransform;

            // Each case leaves renderRect as the canvas's full device clip bounds and
            // extraClipTransform as identity, for the half-page-turn overlay that follows.
            switch (_renderingMode)
            {
                case RenderingMode.Regular:
                    renderRect = SKRect.Create(0, 0, surfaceRect.Width, surfaceRect.Height);
                    // Pages fill the surface at the score context's matrix, and the minimap is
                    // then drawn over them in the rectangle its renderer reports.
                    RenderPages(canvas, renderRect, _scoreContext.Matrix);

                    renderRect = SKRect.Create(_minimapRenderer.Left,
                                               _minimapRenderer.Top,
                                               _minimapRenderer.Width,
                                               _minimapRenderer.Height);

                    RenderMinimap(canvas, renderRect, _scoreContext.Matrix);

                    if (GlobalConfig.EnableHints)
                    {
                        RenderHints(canvas);
                    }

                    renderRect = SKRect.Create(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height);
                    extraClipTransform = SKMatrix.Identity;
                    break;

                case RenderingMode.MovingViewport:
                    // A tenth of the surface height, so 80 px on an 800 px tall surface.
                    var verticalMarginOffset = 0.1f * surfaceRect.Height;
                    extraRect = SKRect.Create(surfaceRect.Width, verticalMarginOffset, surfaceRect.Width, surfaceRect.Height);
                    using (new SKAutoCanvasRestore(canvas))
                    {
                        canvas.ClipRect(extraRect);
                        // Uses the transformation the layout manager kept from the previous
                        // RenderPages call; the main pages drawn next store a new one.
                        RenderPages(canvas, extraRect, _pageLayoutManager.Transformation);
                    }

                    renderRect = SKRect.Create(0, 0, surfaceRect.Width, surfaceRect.Height);
                    RenderPages(canvas, renderRect, _scoreContext.Matrix);

                    if (GlobalConfig.EnableHints)
                    {
                        RenderHints(canvas);
                    }

                    renderRect = SKRect.Create(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height);
                    extraClipTransform = SKMatrix.Identity;
                    break;

                case RenderingMode.DualPageViewerMode:

                    float scale = (float)_screenInfo.Scale;
                    // Margins are 32 points scaled to pixels: at scale 2 on a 2000 px wide surface
                    // they are 64 px, giving a left half from 64 to 936 and a right half from 1064
                    // to 1936.
                    var horizontalMargins = 32 * scale;
                    var topMargin = 32 * scale;
                    extraRect = new SKRect(horizontalMargins,
                                           topMargin,
                                           surfaceRect.Width / 2 - horizontalMargins,
                                           surfaceRect.Height);
                    using (new SKAutoCanvasRestore(canvas))
                    {
                        canvas.ClipRect(extraRect);
                        RenderPages(canvas, extraRect, _scoreContext.Matrix);
                    }

                    extraRect = new SKRect(surfaceRect.Width / 2 + horizontalMargins,
                                           topMargin,
                                           surfaceRect.Width - horizontalMargins,
                                           surfaceRect.Height);
                    
                    // The right half shows the same matrix moved up by the position of the last
                    // visible page-turn anchor, or not moved when there is none.
                    var translateTransformation = _scoreContext.Matrix.PostConcat(SKMatrix.CreateTranslation(0, -(_contentBoundsService.VisiblePageTurnAnchor?.LastOrDefault()?.Position ?? 0)));

                    using (new SKAutoCanvasRestore(canvas))
                    {
                        canvas.ClipRect(extraRect);
                        RenderPages(canvas, extraRect, translateTransformation);
                    }

                    // Each visible anchor's fold is drawn moved down to that anchor's own
                    // position; a null anchor list draws nothing.
                    foreach (var anchor in _contentBoundsService.VisiblePageTurnAnchor ?? new HalfPageTurnAnimatedAnchor[0])
                        _halfPageTurnsRenderer.Render(canvas, anchor, SkiaUtils.ToRenderingOptions(SKMatrix.CreateTranslation(0, anchor.Position)));

                    if (GlobalConfig.EnableHints)
                    {
                        RenderHints(canvas);
                    }

                    renderRect = SKRect.Create(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height);
                    extraClipTransform = SKMatrix.Identity;
                    break;

                default:
                    // An unknown mode throws after NotifyRenderingStarted, so that frame never
                    // reaches NotifyRenderingCompleted.
                    throw new NotSupportedException($"This rendering mode is not implemented yet");

            }

            // Render overlay stuff relative to the screen (not pages)
            foreach (var entry in _animationManager.CurrentAnimations)
            {
                var animation = entry.Value;

                // Only running animations whose tag starts with the half-page-turn alias are
                // overlaid; one that does not implement IAnimatedAnchor<float> is logged and
                // skipped.
                if (!animation.Tag.StartsWith(AnimationAlias.HalfPageTurn))
                {
                    continue;
                }

                if (!(animation is IAnimatedAnchor<float> anchorAnimation))
                {
                    _log.ErrorFormat("Something went wrong: animation is not an instance of {0}", nameof(IAnimatedAnchor<float>));
                    continue;
                }

                SkiaUtils.NormalizeRectForNegativeZooms(ref renderRect);

                // The white fill covers everything drawn so far, so during a turn only the layers
                // drawn below are seen.
                canvas.DrawRect(renderRect, new SKPaint { Color = SKColor.Parse(ColorConstants.WhiteColor) });
                // The condition checked is exactly three anchors.
                MethodGuard.EnsureCondition(anchorAnimation.Anchors.Count == 3, $"Found more than 3 anchors in the animation {animation.Tag}. This is too many anchors.");

                // Declared inside the loop body, so the canvas state is restored at the end of
                // each animation's pass.
                using var animationCanvasSaver = new SKAutoCanvasRestore(canvas);

                var progress = (float)anchorAnimation.Increment;

                // Example: at progress 0.25 on a 1000 px wide rect, the matrix scales horizontally
                // by 0.75 about x = 500, so the content spans 125 to 875.
                var quadMatrix = CreateQuadMatrix(renderRect, progress);
                // Taken from the rect's right edge, which equals its width because the rect starts
                // at x = 0.
                float halfScreenWidth = renderRect.Right / 2;

                var frontSideTransformation = CalculateFrontSideTransformation();
                var firstBackSideTransformation = CalculateFirstBackSideTransformation(extraClipTransform);

                using (var frontSideClipSaver = new SKAutoCanvasRestore(canvas))
                {
                    canvas.Concat(ref quadMatrix);
                    // Front side: the left half of the squeezed rect, showing the pages at the
                    // score matrix.
                    canvas.ClipRect(new SKRect(0, 0, halfScreenWidth, renderRect.Bottom));

                    RenderPages(canvas, new SKRect(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height), frontSideTransformation);
                }

                using (var sideBackClipSaver = new SKAutoCanvasRestore(canvas))
                {
                    canvas.Concat(ref quadMatrix);
                    canvas.ClipRect(new SKRect(halfScreenWidth, 0, renderRect.Right, renderRect.Bottom));

                    // The shadow spans progress/4 to 1 − (1 − progress)/4 of the width: 0 to 750
                    // at progress 0, 125 to 875 at 0.5, and 250 to 1000 at 1.
                    var backSideGradientRect = new SKRect(progress / 4 * renderRect.Right, 0, (1 - (1 - progress) / 4) * renderRect.Right, renderRect.Bottom);
                    
                    // Runs from transparent at the top-left corner to black with alpha 0x77 at the
                    // bottom-right; with Decal the shader paints nothing beyond the two points.
                    // The pages are drawn after the shadow, over it.
                    canvas.DrawRect(backSideGradientRect, new SKPaint
                    {
                        Shader = SKShader.CreateLinearGradient(backSideGradientRect.Location,
                                                               new SKPoint(backSideGradientRect.Right, backSideGradientRect.Bottom),
                                                               new[] { SKColors.Transparent, SKColors.Black.WithAlpha(0x77) },
                                                               new[] { 0.0f, 1.0f },
                                                               SKShaderTileMode.Decal),
                        BlendMode = SKBlendMode.SrcOver
                    });

                    RenderPages(canvas, new SKRect(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height), firstBackSideTransformation);
                }

                // Page bounds and in-progress paths are drawn after both halves, outside the quad
                // matrix, at the back side's transformation.
                _pageBoundsRenderer.Render(canvas, _pageLayoutManager.Layout, SkiaUtils.ToRenderingOptions(firstBackSideTransformation));

                using (new SKAutoCanvasRestore(canvas))
                {
                    _pathRenderer.Render(canvas, _annotationProvider.GetInProgressPaths(), SkiaUtils.ToRenderingOptions(firstBackSideTransformation));
                }
            }

            // Render performance metrics

            RenderFrametime(canvas, frameStopwatch.ElapsedMilliseconds);
            RenderFPS(canvas);

            NotifyRenderingCompleted();
        }

        /// <summary>
        /// Each round disposes one released surface, takes one item from each of the score's
        /// page-data and annotation-data queues, then runs one pending action. It stops after count
        /// actions or when no action is left, so there are at most count rounds, and a count of
        /// zero or less does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleRenderingThreadTasks(int count)
        {
            int counted = 0;
            Action action;
            while (counted < count)
            {
                _pageLayoutManager.TryDequeueSurface(out var surface);
                surface.Dispose();

                _scoreContext.Score.TryDequeuePageData(out var pageData);
                _scoreContext.Score.TryDequeueAnnotationsData(out var annotationsData);

                if (_pendingTasks.TryDequeue(out action))
                {
                    action.Invoke();
                    counted++;
                }
                else
                {
                    break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderFrametime(SKCanvas canvas, long elapsedMilliseconds)
        {
            _frametimeRenderer.Render(canvas, elapsedMilliseconds, new SkiaRenderingOptions());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderMinimap(SKCanvas canvas, SKRect rect, SKMatrix transformation)
        {
            // The minimap is updated with its rectangle and the score matrix before it draws the
            // visible page states.
            _minimapRenderer.Update(rect, transformation);
            _minimapRenderer.Render(canvas, _pageLayoutManager.VisiblePagesStates, SkiaUtils.ToRenderingOptions(transformation));
        }

        /// <summary>
        /// Clips to the target rect and draws the pages through the snapshot path or the direct
        /// path. It then draws a line at x = 0, the layout's page bounds and the in-progress paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderPages(SKCanvas canvas, SKRect targetRect, SKMatrix transformation)
        {
            var surfaceRect = SKRect.Create(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height);

            using var canvasSaver = new SKAutoCanvasRestore(canvas);
            canvas.ClipRect(targetRect);

            SkiaUtils.NormalizeRectForNegativeZooms(ref targetRect);

            if (_useSnapshotForZooming)
            {
                // Both paths store the transformation in the layout manager and may replace the
                // canvas matrix with SetMatrix; that matrix stays in force for the drawing below
                // until canvasSaver restores it on return.
                RenderScoresWithSnapshot(canvas, targetRect, transformation, _lensBufferizationRequired);
            }
            else
            {
                RenderScoresAndAnnotations(canvas, targetRect, transformation, _lensBufferizationRequired);
            }

            // The score matrix is moved right by the gap between the target's right edge and the
            // surface's: a target ending at 936 on a 2000 px surface adds 1064 to TransX, while a
            // full-surface target adds nothing.
            var unzoomedTransformation = _scoreContext.Matrix;
            unzoomedTransformation.TransX += surfaceRect.Width - targetRect.Right;
            canvas.DrawLine(new SKPoint(0, -1), new SKPoint(0, surfaceRect.Height), PaintFactory.PagePaint);
            
            _pageBoundsRenderer.Render(canvas, _pageLayoutManager.Layout, SkiaUtils.ToRenderingOptions(unzoomedTransformation));

            using (new SKAutoCanvasRestore(canvas))
            {
                // Paths are also moved to the target's top-left corner, so in the right half of
                // the dual view they start at its left margin.
                canvas.Translate(targetRect.Left, targetRect.Top);
                _pathRenderer.Render(canvas, _annotationProvider.GetInProgressPaths(), SkiaUtils.ToRenderingOptions(unzoomedTransformation));
            }
        }

        [MethodInfoExecutionTime]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderScoresAndAnnotations(SKCanvas canvas, SKRect targetRect, SKMatrix transformation, bool enableBufferization)
        {
            // Storing the transformation first means the layout manager's Transformation, which
            // the moving-viewport mode reads, reflects this draw.
            _pageLayoutManager.UpdateBounds(targetRect, transformation, canvas);
            // The lasso processor gets the horizontal scale on every draw, including draws below
            // the detail threshold.
            _lassoPenProcessor.SetScoreScale(transformation.ScaleX);

            // Nothing is drawn below the detail threshold; above it the focused page and its
            // annotations are drawn into a bitmap in page units, which goes onto the canvas at the zoom.
            if (transformation.ScaleX > Constants.ScoreRenderingDetail)
            {
                // Focus is matched with == against FocusedPageModel; when nothing matches, a new
                // PageModel with no data is drawn instead.
                var focusedState = _pageLayoutManager.VisiblePagesStates?.FirstOrDefault(state => state.PageModel == _pageLayoutManager.FocusedPageModel);
                var scaledState = new PageModelState(focusedState?.PageModel ?? new PageModel(), focusedState?.Data, focusedState?.DidLoadSuccessfully == true);
                // Stored in _mainContentDrawingBounds; its left and top also position the zoom
                // matrix below.
                _mainContentDrawingBounds = transformation.MapRect(scaledState.Bounds);

                var scaledWrappedBitmap = SkiaUtils.CreateCompatibleBitmap(scaledState.Bounds.Width, scaledState.Bounds.Height);

                var scaledWrappedBitmapCanvas = new SKCanvas(scaledWrappedBitmap);
                using var canvasSaver = new SKAutoCanvasRestore(scaledWrappedBitmapCanvas);

                RenderScore(scaledWrappedBitmapCanvas,
                            new SKRect(0, 0, scaledState.Bounds.Width, scaledState.Bounds.Height),
                            scaledState);
                RenderAnnotations(scaledWrappedBitmapCanvas,
                                  SKMatrix.Identity,
                                  scaledState);

                var zoomMatrix = SkiaUtils.CreateZoomMatrix(transformation.ScaleY,
                                                   _mainContentDrawingBounds.Left,
                                                   _mainContentDrawingBounds.Top,
                                                   scaledState.Bounds.Right,
                                                   scaledState.Bounds.Bottom);

                canvas.SetMatrix(zoomMatrix);

                canvas.DrawBitmap(scaledWrappedBitmap, 0, 0);

                // The bitmap is disposed as soon as it has been drawn, and a new one is made on
                // each frame.
                scaledWrappedBitmap.Dispose();

                // The other pages of the layout (two side by side, four in a grid) are drawn where
                // the layout puts them beside the focused page.
                var states = _pageLayoutManager.VisiblePagesStates ?? new List<PageModelState>();
                // Index 0 is left to the focused page drawn above, and every offset uses the first
                // state's size, so all pages sit on a grid spaced by that size.
                for (var index = 1; index < states.Count; index++)
                {
                    var offset = _pageLayoutManager.GetPageOffset(index, states[0].Bounds.Size);
                    // PreConcat applies the page-unit offset before the zoom: an offset of 616 at
                    // scale 2 moves the page by 1232 px.
                    RenderLayoutPage(canvas, states[index], transformation.PreConcat(SKMatrix.CreateTranslation(offset.X, offset.Y)));
                }
            }
        }

        /// <summary>
        /// A page of the layout with its annotations, drawn as the focused page is at the matrix.
        /// </summary>
        private void RenderLayoutPage(SKCanvas canvas, PageModelState state, SKMatrix transformation)
        {
            // Like the focused page, it is drawn at page size into its own bitmap and placed by a
            // zoom matrix built from the mapped bounds; the using statements dispose both the
            // bitmap and its canvas.
            var bounds = transformation.MapRect(state.Bounds);
            using var bitmap = SkiaUtils.CreateCompatibleBitmap(state.Bounds.Width, state.Bounds.Height);
            using (var bitmapCanvas = new SKCanvas(bitmap))
            {
                RenderScore(bitmapCanvas, new SKRect(0, 0, state.Bounds.Width, state.Bounds.Height), state);
                RenderAnnotations(bitmapCanvas, SKMatrix.Identity, state);
            }
            // SetMatrix replaces the whole canvas matrix, and the state saved in RenderPages
            // undoes it afterwards.
            canvas.SetMatrix(SkiaUtils.CreateZoomMatrix(transformation.ScaleY, bounds.Left, bounds.Top, state.Bounds.Right, state.Bounds.Bottom));
            canvas.DrawBitmap(bitmap, 0, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderBounds(SKCanvas canvas, SKRect targetRect, SKMatrix transformation)
        {
            SkiaUtils.NormalizeRectForNegativeZooms(ref targetRect);
        }

        /// <summary>
        /// With bufferization, the pages are drawn into the surface-sized snapshot, which is drawn
        /// onto the canvas moved only by the rendering matrix and then erased. Without it, both
        /// buffers are cleared and the pages are drawn straight onto the canvas.
        /// </summary>
        [MethodInfoExecutionTime]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderScoresWithSnapshot(SKCanvas canvas, SKRect targetRect, SKMatrix transformation, bool enableBufferization)
        {
            var surfaceRect = SKRect.Create(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height);

            _pageLayoutManager.UpdateBounds(targetRect, transformation, canvas);
            _lassoPenProcessor.SetScoreScale(transformation.ScaleX);

            if (transformation.ScaleX > Constants.ScoreRenderingDetail)
            {
                if (enableBufferization)
                {
                    // Both bitmaps are sized once, from the canvas clip bounds of the first
                    // buffered frame.
                    if (_fullSnapshot == null)
                    {
                        _fullSnapshot = SkiaUtils.CreateCompatibleBitmap(new SKSize(surfaceRect.Width, surfaceRect.Height));
                        _buffer = SkiaUtils.CreateCompatibleBitmap(new SKSize(surfaceRect.Width, surfaceRect.Height));
                    }
                    // Returns without drawing when bitmap creation gave null.
                    if (_fullSnapshot == null)
                    {
                        return;
                    }

                    var snapshotCanvas = new SKCanvas(_fullSnapshot);
                    // Identity, so the snapshot is drawn in surface pixels; the transformation
                    // reaches RenderScorePages as an argument instead.
                    snapshotCanvas.SetMatrix(SKMatrix.CreateIdentity());
                    using (new SKAutoCanvasRestore(snapshotCanvas))
                    {
                        RenderScorePages(snapshotCanvas, targetRect, transformation);
                    }


                    canvas.SetMatrix(SKMatrix.CreateIdentity());

                    var newMatrix = CreateZoomMatrix(transformation.ScaleY);
                    canvas.SetMatrix(newMatrix);
                    canvas.DrawBitmap(_fullSnapshot, 0, 0);

                    // Erased after drawing, so the next frame starts from a transparent snapshot.
                    _fullSnapshot.Erase(SKColors.Transparent);
                }
                else
                {
                    _buffer?.Erase(SKColors.Transparent);
                    _fullSnapshot?.Erase(SKColors.Transparent);
                    RenderScorePages(canvas, targetRect, transformation);
                }
            }
        }

        /// <summary>
        /// Applies the same buffering as RenderScoresWithSnapshot to annotations, the lens and the
        /// selection, and shares the same two bitmaps.
        /// </summary>
        [MethodInfoExecutionTime]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderAnnotationsWithSnapshot(SKCanvas canvas, SKRect targetRect, SKMatrix transformation, bool enableBufferization)
        {
            var surfaceRect = SKRect.Create(0, 0, canvas.DeviceClipBounds.Width, canvas.DeviceClipBounds.Height);

            _pageLayoutManager.UpdateBounds(targetRect, transformation, canvas);

            if (transformation.ScaleX > Constants.ScoreRenderingDetail)
            {
                if (enableBufferization)
                {
                    if (_fullSnapshot == null)
                    {
                        _fullSnapshot = SkiaUtils.CreateCompatibleBitmap(new SKSize(surfaceRect.Width, surfaceRect.Height));
                        _buffer = SkiaUtils.CreateCompatibleBitmap(new SKSize(surfaceRect.Width, surfaceRect.Height));
                    }
                    if (_fullSnapshot == null)
                    {
                        return;
                    }

                    var snapshotCanvas = new SKCanvas(_fullSnapshot);
                    snapshotCanvas.SetMatrix(SKMatrix.CreateIdentity());
                    using (new SKAutoCanvasRestore(snapshotCanvas))
                    {
                        RenderScoreAnnotations(snapshotCanvas, targetRect, transformation);
                        // The lens is updated from _fullSnapshot while that bitmap is being drawn
                        // into, after the annotations; in the direct branch the snapshot has just
                        // been erased, or is still null if no buffered frame has run.
                        RenderLens(snapshotCanvas, transformation);
                        RenderSelection(snapshotCanvas, _selectedDrawElement, transformation);
                    }

                    canvas.SetMatrix(SKMatrix.CreateIdentity());

                    var newMatrix = CreateZoomMatrix(transformation.ScaleY);
                    canvas.SetMatrix(newMatrix);
                    canvas.DrawBitmap(_fullSnapshot, 0, 0);

                    _fullSnapshot.Erase(SKColors.Transparent);
                }
                else
                {
                    _buffer?.Erase(SKColors.Transparent);
                    _fullSnapshot?.Erase(SKColors.Transparent);
                    RenderScoreAnnotations(canvas, targetRect, transformation);
                    RenderLens(canvas, transformation);
                    RenderSelection(canvas, _selectedDrawElement, transformation);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderScorePages(SKCanvas canvas, SKRect targetRect, SKMatrix transformation)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderScoreAnnotations(SKCanvas canvas, SKRect targetRect, SKMatrix transformation)
        {
        }

        /// <summary>
        /// A page without a bitmap is filled with the empty-page paint; otherwise its bitmap is
        /// stretched to fill the rect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderScore(SKCanvas canvas, SKRect rect, PageModelState state)
        {
            var bitmap = state.GetBitmap();

            if (bitmap == null)
            {
                canvas.DrawRect(rect, _emptyPagePaint);
                return;
            }

            var paint = new SKPaint { BlendMode = SKBlendMode.SrcOver };

            canvas.DrawBitmap(bitmap, rect, paint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderPageTurnAnchors(SKCanvas canvas, SKMatrix transformation)
        {
        }

        /// <summary>
        /// Keeps requesting frames while any animation runs and turns the render loop off once none
        /// do; both steps do nothing before InitSurface.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleAnimations()
        {
            if (_animationManager.IsAnimating)
            {
                _renderingSurfaceProvider?.RequestRendering();
            }
            else
            {
                if (_renderingSurfaceProvider != null) _renderingSurfaceProvider.HasRenderLoop = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleUserInactivity()
        {
            
        }

        /// <summary>
        /// Lasso candidates are the current layer's ordered annotations on the focused page, or on
        /// page 0 when nothing has focus, drawn under the given transformation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderLasso(SKCanvas canvas, SKMatrix transformation)
        {
            using var canvasSaver = new SKAutoCanvasRestore(canvas);
            canvas.Concat(ref transformation);

            _lassoRenderer.Render(canvas, _annotationProvider.GetOrderedAnnotationsFromTheCurrentLayer(_pageLayoutManager.FocusedPageModel?.PageNumber ?? 0), new SkiaRenderingOptions());
        }

        /// <summary>
        /// Needs a focused page: its target rect is mapped by the annotation matrix and clipped to,
        /// and the paths are moved to where that rect sits when centred in targetRect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderInProgressPaths(SKCanvas canvas, SKMatrix annotationMatrix, SKRect targetRect)
        {
            using var canvasSaver = new SKAutoCanvasRestore(canvas);
            
            var pageRect = annotationMatrix.MapRect(_pageLayoutManager.FocusedPageModel.TargetRect);
            var centeredRect = SkiaUtils.CenterRects(targetRect, pageRect);

            canvas.ClipRect(pageRect);
            canvas.Translate(centeredRect.Left, centeredRect.Top);

            _pathRenderer.Render(canvas, _annotationProvider.GetInProgressPaths(), SkiaUtils.ToRenderingOptions(annotationMatrix));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderAnnotations(SKCanvas canvas, SKMatrix transformation, PageModelState pageState)
        {
            // Pages without a model have no annotations and are skipped.
            if (pageState.PageModel == null)
            {
                return;
            }
            using var canvasSaver = new SKAutoCanvasRestore(canvas);
            canvas.Concat(ref transformation);
            _annotationRenderer.Render(canvas, _annotationProvider.GetRenderableAnnotations(pageState.PageModel.PageNumber), new SkiaRenderingOptions());
        }

        /// <summary>
        /// The lens is given the current snapshot and matrix each time, before it draws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderLens(SKCanvas canvas, SKMatrix transformation)
        {
            using var canvasSaver = new SKAutoCanvasRestore(canvas);
            _lensRenderer.Update(_fullSnapshot, transformation);
            _lensRenderer.Render(canvas);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderSelection(SKCanvas canvas, DrawElement selectedDrawElement, SKMatrix contentMatrix)
        {
            _selectionRenderer.Render(canvas, selectedDrawElement, SkiaUtils.ToRenderingOptions(contentMatrix));
        }

        /// <summary>
        /// Hints are drawn at the current opacity every time. Afterwards another frame is requested
        /// unless rendering is paused or the hints are hidden and fully transparent, so visible or
        /// fading hints keep frames coming.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderHints(SKCanvas canvas)
        {
            using var canvasSaver = new SKAutoCanvasRestore(canvas);
            _hintRenderer.Render(canvas, _hintOpacity, new SkiaRenderingOptions());

            if (_isRenderingPaused || (!_areHintsVisible && _hintOpacity == 0.0f))
            {
                return;
            }

            RequestRendering();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RenderFPS(SKCanvas canvas)
        {
            using var canvasSaver = new SKAutoCanvasRestore(canvas);
            canvas.Translate(new SKPoint(0, 0));
            _fpsRenderer.Render(canvas, true, new SkiaRenderingOptions());
        }

        /// <summary>
        /// Once hints are visible, RenderHints requests a frame after every frame while rendering
        /// is not paused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowHints()
        {
            _areHintsVisible = true;

            RequestRendering();
        }

        /// <summary>
        /// Example: with the opacity at 0.4, it rises to 1 over 80 ms, then drops straight to 0 as
        /// rendering resumes and a frame is requested. The animation id is not kept, so
        /// HideSelection's cancel does not reach this animation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseBuffer()
        {
            PauseRendering();

            var animationTime = 80;
            var animationValue = 1.0;
            var animationSeed = _hintOpacity;

            _animationManager.AnimateValue(animationSeed, (float)animationValue, animationTime,
                @new => { _hintOpacity = @new; },
                () =>
                {
                    _hintOpacity = 0.0f;
                    ResumeRendering();
                });
        }

        /// <summary>
        /// Any completed animation except the render-frame alias asks for one more frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAnimationCompleted(string animationId)
        {
            if (animationId == AnimationAlias.RenderFrame)
            {
                return;
            }

            RequestRendering();
        }

        /// <summary>
        /// The read lock on _dataLock is released only for a task that ended without an exception;
        /// the caller must already have entered it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        private void OnRenderingCompleted(Task t)
        {
            if (t.Exception == null)
            {
                _dataLock.ExitReadLock();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInactivityAnimationUpdated(float obj)
        {
            // Example: at scale 2 the divisor is 48, so an animated value of 96 moves snapshots 2
            // px to the left.
            var swingFactor = (float)_screenInfo.Scale * 24;
            _renderingMatrix = SKMatrix.MakeTranslation(-obj / swingFactor, 0);
        }

        /// <summary>
        /// The turning half page, shrunk towards the fold at the middle as the turn goes on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SKMatrix CreateQuadMatrix(SKRect rect, float progress)
        {
            // Progress 0 leaves the rect as it is, and 1 collapses it to a vertical line at MidX.
            return SKMatrix.CreateScale(1 - progress, 1, rect.MidX, rect.MidY);
        }

        /// <summary>
        /// The front of the turning page shows the pages where they are now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SKMatrix CalculateFrontSideTransformation()
        {
            return _scoreContext.Matrix;
        }

        /// <summary>
        /// The back shows them moved by the clip transform of the half turned to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SKMatrix CalculateFirstBackSideTransformation(SKMatrix extraClipTransform)
        {
            // Every case of the mode switch passes identity, so this equals the front side's
            // matrix.
            return _scoreContext.Matrix.PostConcat(extraClipTransform);
        }

        /// <summary>
        /// The snapshot is drawn at the zoom it is shown at, so it goes onto the surface moved only
        /// by the rendering matrix (the idle sway).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SKMatrix CreateZoomMatrix(float scale)
        {
            return _renderingMatrix;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInactivityAnimationCompleted()
        {
            // Ends the sway, so snapshots are drawn unmoved again.
            _renderingMatrix = SKMatrix.MakeIdentity();
        }
    }
}
