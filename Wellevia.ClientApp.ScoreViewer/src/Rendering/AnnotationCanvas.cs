using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KdaViewer;
using MvvmCross;
using MvvmCross.Logging;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Wellevia.ClientApp.ScoreViewer.Controls.AnnotationLayers;
using Wellevia.ClientApp.ScoreViewer.Enums;
using Wellevia.ClientApp.ScoreViewer.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Services;
using Wellevia.ClientApp.ScoreViewer.Services.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using Wellevia.ClientApp.ScoreViewer.Tools;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.ScoreViewer.UndoRedo;
using Wellevia.ClientApp.ScoreViewer.Utils;
using Wellevia.ClientApp.ScoreViewer.ViewModels;

namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
    /// <summary>
    /// The annotation layer of the score view: it takes the touches of the view, hands them in page
    /// coordinates to the tool selected in the palette, keeps the annotations (with their undo
    /// history and their store) and has them rendered with the score onto the view's canvas.
    /// </summary>
    public class AnnotationCanvas
    {
        /// <summary>
        /// How far (in pixels) a lasso touch may jump in one move before the move is only taken as
        /// the end of the lasso.
        /// </summary>
        private const float LassoJumpThreshold = 10f;

        private readonly IScoreContext _scoreContext;
        private readonly ILassoHost _lassoHost;
        private readonly Func<KdaView> _kdaView;
        private readonly AnnotationXamarinViewModel _annotationViewModel;
        private readonly IScreenInfo _screenInfo;
        private readonly Dictionary<long, SKPoint> _touchPoints = new Dictionary<long, SKPoint>();
        private readonly Dictionary<PenSelection, ITool> _tools = new Dictionary<PenSelection, ITool>();
        private readonly FillTool _fillTool;
        private KdaViewState _toolsViewState;
        private SKCanvasView _surfaceView;
        private Task _persistence = Task.CompletedTask;
        private long _releasedTouchId;

        public AnnotationCanvas(IScoreContext scoreContext, ILassoHost lassoHost, IToolManager toolManager, Func<KdaView> kdaView,
            AnnotationXamarinViewModel annotationViewModel, Func<AnnotationLayerViewModel> layerViewModel)
        {
            _scoreContext = scoreContext;
            _lassoHost = lassoHost;
            _kdaView = kdaView;
            _annotationViewModel = annotationViewModel;
            _screenInfo = Mvx.IoCProvider.Resolve<IScreenInfo>();
            var logProvider = Mvx.IoCProvider.Resolve<IMvxLogProvider>();

            History = new ScoreHistory();
            DrawElementFactory = new DrawElementFactory(Mvx.IoCProvider.Resolve<IKdaViewState>(), _screenInfo);
            AnnotationManager = new AnnotationManager(() => _annotationViewModel, layerViewModel, logProvider, History, scoreContext,
                Mvx.IoCProvider.Resolve<IKdaViewState>(), DrawElementFactory);
            LassoPenProcessor = new LassoPenProcessor();

            // The renderers are made by the container from the page's parts.
            Mvx.IoCProvider.RegisterSingleton<IAnnotationProvider>(AnnotationManager);
            Mvx.IoCProvider.RegisterSingleton<IAnnotationManager>(AnnotationManager);
            Mvx.IoCProvider.RegisterSingleton<ILassoPenProcessor>(LassoPenProcessor);
            Mvx.IoCProvider.RegisterSingleton<IToolManager>(toolManager);
            RenderingService = new RenderingService(scoreContext, Mvx.IoCProvider.Resolve<IAnimationManager>(), _screenInfo, AnnotationManager, toolManager,
                LassoPenProcessor, Mvx.IoCProvider.Resolve<IPageLayoutManager>(), Mvx.IoCProvider.Resolve<IContentBoundsService>(), logProvider);
            _fillTool = new FillTool(() => _kdaView()?.ViewState, Render);
            Current = this;
        }

        /// <summary>
        /// The annotation layer of the score page in use.
        /// </summary>
        public static AnnotationCanvas Current { get; private set; }

        internal ScoreHistory History { get; }

        public AnnotationManager AnnotationManager { get; }

        public IRenderingService RenderingService { get; }

        internal LassoPenProcessor LassoPenProcessor { get; }

        public IDrawElementFactory DrawElementFactory { get; }

        /// <summary>
        /// The id of the touch going on (or made last).
        /// </summary>
        public long CurrentTouchId { get; private set; }

        /// <summary>
        /// The tool the palette has selected; with no annotation tool selected, touches move the
        /// score (the fill tool).
        /// </summary>
        public ITool CurrentTool
        {
            get
            {
                EnsureTools();
                return _tools.TryGetValue(SelectedTool, out var tool) ? tool : _fillTool;
            }
        }

        /// <summary>
        /// The text tool, for the text being placed.
        /// </summary>
        public TextClickDragTool CurrentTextTool => (TextClickDragTool)_tools.GetValueOrDefault(PenSelection.Text) ?? new TextClickDragTool(DrawElementFactory);

        /// <summary>
        /// Whether a touch annotates (a tool other than the fill tool is selected).
        /// </summary>
        public bool IsAnnotationMode => !(CurrentTool is FillTool);

        /// <summary>
        /// The pointer of the tool in use.
        /// </summary>
        public string CursorType
        {
            get => SelectedTool.ToString();
            set
            {
                var view = _kdaView()?.RenderView;
                if (view != null)
                    view.CursorType = value;
            }
        }

        /// <summary>
        /// The pen width asked for, in page units, and the stroke width shown on the canvas.
        /// </summary>
        public double DesiredPenWidth { get; set; }

        public int StrokeWidth { get; private set; }

        public void SetStrokeWidth(int strokeWidth)
        {
            StrokeWidth = strokeWidth;
        }

        /// <summary>
        /// The width of the canvas, in pixels.
        /// </summary>
        public double Width => _kdaView()?.RenderView.CanvasSize.Width ?? 0;

        /// <summary>
        /// The hot spots drawn over the score.
        /// </summary>
        public HotSpotCanvas HotSpotCanvas { get; } = new HotSpotCanvas();

        /// <summary>
        /// The tool the palette shows selected.
        /// </summary>
        private PenSelection SelectedTool
        {
            get
            {
                if (_annotationViewModel.PenIconSelected) return PenSelection.Pen;
                if (_annotationViewModel.HighlighterIconSelected) return PenSelection.Highlighter;
                if (_annotationViewModel.EraserIconSelected) return PenSelection.Eraser;
                if (_annotationViewModel.LassoIconSelected) return PenSelection.Lasso;
                if (_annotationViewModel.MoveIconSelected) return PenSelection.Move;
                if (_annotationViewModel.TextIconSelected) return PenSelection.Text;
                if (_annotationViewModel.DynamicSymbolIconSelected) return PenSelection.DynamicSymbol;
                if (_annotationViewModel.PresetSymbolIconSelected) return PenSelection.PresetSymbol;
                return 0;
            }
        }

        /// <summary>
        /// Keeps where each touch of the view is, in pixels.
        /// </summary>
        public void OnTouchTracked(object sender, TouchActionEventArgs args)
        {
            var scale = _screenInfo.Scale > 0 ? _screenInfo.Scale : 1;
            // A touch's point stays after its release (the text tool places its entry from it)
            // until the next touch starts.
            if (args.Type == TouchActionType.Pressed)
                _touchPoints.Remove(_releasedTouchId);
            else if (args.Type == TouchActionType.Released)
                _releasedTouchId = args.Id;
            _touchPoints[args.Id] = new SKPoint((float)(args.Location.X * scale), (float)(args.Location.Y * scale));
        }

        /// <summary>
        /// Where the touch is on the canvas, in pixels.
        /// </summary>
        public SKPoint GetPoint(long id)
        {
            return _touchPoints.TryGetValue(id, out var point) ? point : SKPoint.Empty;
        }

        /// <summary>
        /// The point of the page under the canvas point.
        /// </summary>
        public SKPoint GetLocationInCanvas(SKPoint point, float x = 0, float y = 0)
        {
            var matrix = _kdaView()?.ViewState?.KdaRenderMatrix ?? SKMatrix.Identity;
            return matrix.TryInvert(out var inverse) ? inverse.MapPoint(point) : point;
        }

        /// <summary>
        /// A touch of the canvas goes, in page coordinates, to the tool in use; the page is drawn
        /// again, and a finished touch stores what it changed.
        /// </summary>
        public void OnTouch(long id, TouchActionType type, SKPoint point, DetectedTouchType detectedTouchType)
        {
            var page = _kdaView()?.CurrentPage?.PageModel;
            if (page == null)
                return;
            CurrentTouchId = id;
            var location = GetLocationInCanvas(point);
            var pageBounds = SKRect.Create(page.Width, page.Height);
            var tool = CurrentTool;
            if (tool is PresetTool presetTool && _scoreContext.SelectedPresetSymbol is { } symbol)
            {
                presetTool.Color = ChosenPresetSymbolLook().Color;
                presetTool.Size = (float)symbol.Size;
            }
            // A pen stroke, once finished, is checked for the shape it may be.
            var smartPath = type == TouchActionType.Released && SelectedTool == PenSelection.Pen ? AnnotationManager.GetInProgressPaths().LastOrDefault() : null;
            tool.Perform(id, new TouchActionEventArgs(id, type, new Xamarin.Forms.Point(location.X, location.Y), type != TouchActionType.Released) { DetectedTouchType = detectedTouchType }, location, pageBounds);

            if (type == TouchActionType.Released)
            {
                if (smartPath != null)
                    _annotationViewModel.LastSmartPath = smartPath;
                if (tool is PresetTool && pageBounds.Contains(location))
                    PlacePresetSymbol(location);
                PersistChanges();
            }
            Render();
        }

        /// <summary>
        /// A move of the lasso's finger that jumps further than a lasso point can is the lasso
        /// ending: it is not drawn.
        /// </summary>
        public bool IsLassoEndTouchEvent(TouchActionEventArgs args)
        {
            if (args.Type != TouchActionType.Moved || !(CurrentTool is LassoTool) || !_lassoHost.IsInited)
                return false;
            var scale = _screenInfo.Scale > 0 ? _screenInfo.Scale : 1;
            var next = new SKPoint((float)(args.Location.X * scale), (float)(args.Location.Y * scale));
            return _touchPoints.TryGetValue(args.Id, out var previous) && SKPoint.Distance(previous, next) > LassoJumpThreshold * scale;
        }

        /// <summary>
        /// With the fill tool a touch moves the score; true when it moved.
        /// </summary>
        public bool Translate(long id, TouchActionType type, SKPoint point)
        {
            return _fillTool.Translate(id, type, point);
        }

        public void ResetAnnotationCanvasForDifferentScaleOrRotation()
        {
            AttachSurface();
        }

        /// <summary>
        /// In fill mode the page's annotation canvas is drawn again as it is.
        /// </summary>
        public void FillIfFillMode(SKCanvasView annotation)
        {
            if (!IsAnnotationMode)
                annotation?.InvalidateSurface();
        }

        /// <summary>
        /// The renderer draws onto the canvas of the view in use.
        /// </summary>
        public void CheckCanvasWidthAndHeight()
        {
            AttachSurface();
        }

        public void Render()
        {
            AttachSurface();
            RenderingService.RequestRendering();
        }

        public Task RenderAsync()
        {
            AttachSurface();
            return RenderingService.BeginInvokeAfterRenderingAsync(() => { });
        }

        /// <summary>
        /// Drops the lasso and its selection; releaseFocus also lets go of the page.
        /// </summary>
        public void ResetLasso(bool releaseFocus)
        {
            (_tools.GetValueOrDefault(PenSelection.Lasso) as LassoTool)?.ResetLasso(releaseFocus);
            if (releaseFocus)
                _scoreContext.ReleasePageFocus();
        }

        /// <summary>
        /// The hot spots of the page in view are shown over it.
        /// </summary>
        public void DisplayCachedHotSpots(KdaView kdaView, SKCanvasView annotation)
        {
            kdaView.AddHotSpots();
            annotation?.InvalidateSurface();
        }

        /// <summary>
        /// Reads the stored annotations of the pages into their layers and draws them.
        /// </summary>
        public async Task LoadPages(IEnumerable<int> pageNumbers)
        {
            await AnnotationManager.LoadAnnotations(pageNumbers.ToList());
            Render();
        }

        /// <summary>
        /// Stores the pages whose annotations changed; the returned task ends once they are.
        /// </summary>
        public Task PersistChanges()
        {
            lock (History.SyncRoot)
                return _persistence = _persistence.ContinueWith(_ => AnnotationManager.PersistPendingChanges()).Unwrap();
        }

        /// <summary>
        /// The suggested shape takes the place of the pen stroke it was suggested for: drawn in the
        /// stroke's bounds with its paint, and stored.
        /// </summary>
        public void ReplaceWithShape(SKPath stroke, string svgData)
        {
            // The stroke's element (its path may have been stored and read again since): the latest over the stroke.
            var drawn = AnnotationManager.DrawElements.Where(element => element.SkPath == stroke || element.Bounds.IntersectsWithInclusive(stroke.TightBounds))
                .OrderBy(element => element.SkPath == stroke).ThenBy(element => element.TimeAdded).LastOrDefault();
            var shape = string.IsNullOrEmpty(svgData) ? null : SKPath.ParseSvgPathData(svgData);
            if (drawn == null || shape == null || shape.IsEmpty)
                return;
            var from = shape.TightBounds;
            var to = stroke.TightBounds;
            float scaleX = to.Width / Math.Max(from.Width, 1), scaleY = to.Height / Math.Max(from.Height, 1);
            shape.Transform(SKMatrix.CreateScaleTranslation(scaleX, scaleY, to.Left - from.Left * scaleX, to.Top - from.Top * scaleY));
            var element = drawn.DeepClone();
            element.Id = Guid.NewGuid().ToString();
            element.TimeAdded = DateTime.UtcNow;
            element.SkPath = shape;
            // One step of the history: an undo brings the stroke back in the shape's place.
            History.RegisterItem(new DelegatingHistoryItem(element, added => { AnnotationManager.Remove(drawn); AnnotationManager.Add(added); },
                added => { AnnotationManager.Remove(added); AnnotationManager.Add(drawn); }), true);
            PersistChanges();
            Render();
        }

        /// <summary>
        /// At the scale 1 a preset symbol's larger side is a third of the page's width.
        /// </summary>
        private const float PresetSymbolFullSizeOfPage = 1 / 3f;

        /// <summary>
        /// The colour and size chosen in the preset symbol panel (its colour strip names a colour;
        /// a symbol's own colour is a hex code).
        /// </summary>
        private static (SKColor Color, float Size) ChosenPresetSymbolLook()
        {
            var chosen = Mvx.IoCProvider.Resolve<Core.Services.IPresetSymbolService>().SelectedPresetSymbol;
            var hex = Enum.TryParse<PresetSymbolColor>(chosen?.Color, out var named) ? ViewModelHelper.ToHex(named) : chosen?.Color;
            return (SKColor.TryParse(hex, out var color) ? color : SKColors.Black, chosen?.Size ?? 0);
        }

        /// <summary>
        /// The selected preset symbol is placed, centred at the location, in the colour and size
        /// chosen in the panel: the size scales it (linearly) from a share of the page's width.
        /// </summary>
        private void PlacePresetSymbol(SKPoint location)
        {
            var symbol = _scoreContext.SelectedPresetSymbol;
            var path = string.IsNullOrEmpty(symbol?.SvgPath) ? null : SKPath.ParseSvgPathData(symbol.SvgPath);
            if (path == null || path.IsEmpty)
                return;
            var look = ChosenPresetSymbolLook();
            var bounds = path.TightBounds;
            var fullSize = PresetSymbolFullSizeOfPage * (_kdaView()?.CurrentPage?.PageModel?.Width ?? 0) / Math.Max(Math.Max(bounds.Width, bounds.Height), 1);
            var scale = (look.Size * SKPathHelper.PresetSymbolScaleAngularCoefficient + SKPathHelper.PresetSymbolScaleConstantOffset) * fullSize;
            path.Transform(SKMatrix.CreateScaleTranslation(scale, scale, location.X - bounds.MidX * scale, location.Y - bounds.MidY * scale));
            var paint = new SKPaint
            {
                Color = look.Color,
                Style = SKPaintStyle.Fill,
                IsAntialias = true
            };
            var element = DrawElementFactory.CreateDrawElementFromPath(AnnotationManager.CurrentLayerId, path, paint,
                (int)_scoreContext.LayoutSize.Width, (int)_scoreContext.LayoutSize.Height, _scoreContext.ResourceId,
                _scoreContext.GetAnnotationSizeModifierForCurrentLayout());
            element.DrawElementType = DrawElementType.TapSymbol;
            element.PresetSymbolId = symbol.Id;
            element.Tool = PenSelection.PresetSymbol;
            AnnotationManager.AddWithHistory(element);
        }

        /// <summary>
        /// The tools work on the view state of the view in use; a new view (or state) gets new
        /// tools.
        /// </summary>
        private void EnsureTools()
        {
            var viewState = _kdaView()?.ViewState;
            if (viewState == null || viewState == _toolsViewState)
                return;
            _toolsViewState = viewState;
            _tools.Clear();
            var pen = new PenTool(AnnotationManager, viewState);
            _tools[PenSelection.Pen] = pen;
            _tools[PenSelection.Highlighter] = pen;
            _tools[PenSelection.Eraser] = new EraseTool(AnnotationManager, RenderingService, viewState);
            _tools[PenSelection.Move] = new MoveTool(AnnotationManager, RenderingService, viewState);
            _tools[PenSelection.Lasso] = new LassoTool(AnnotationManager, _scoreContext, RenderingService, LassoPenProcessor, History, viewState, _lassoHost, _screenInfo, DrawElementFactory);
            _tools[PenSelection.PresetSymbol] = new PresetTool(AnnotationManager, RenderingService, _scoreContext, viewState, _screenInfo, DrawElementFactory);
            _tools[PenSelection.DynamicSymbol] = new DynamicSymbolTool(AnnotationManager, _scoreContext, viewState, _screenInfo, Mvx.IoCProvider.Resolve<IDynamicSymbolsService>(), DrawElementFactory);
            _tools[PenSelection.Text] = new TextClickDragTool(DrawElementFactory);
        }

        /// <summary>
        /// The renderer paints onto the canvas of the view in use.
        /// </summary>
        private void AttachSurface()
        {
            var view = _kdaView()?.RenderView;
            if (view == null || view == _surfaceView)
                return;
            RenderingService.ReleaseSurface();
            _surfaceView = view;
            RenderingService.InitSurface(new RenderingSurfaceProvider(view));
        }
    }
}
