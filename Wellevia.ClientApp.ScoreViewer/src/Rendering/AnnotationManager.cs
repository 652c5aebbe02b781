/*
 * Holds a score's annotations and the free-hand strokes still being drawn. Strokes are kept per id
 * in inProgressPaths until ClosePath turns one into a draw element and adds it to the current
 * layer. Layers and their elements live in the annotation view model, which is fetched through its
 * provider on each access. A successful add, remove or update, and every move, marks the element's
 * page in _persistPendingPages. PersistPendingChanges later drains that set and writes each marked
 * page, with all its layers, to the page store, and LoadAnnotations reads stored pages back into
 * layers. The WithHistory methods and Move also register undo items in the score history.
 */
namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.IO;
  using System.Linq;
  using KdaViewer.Models;
  using Controls.AnnotationLayers;
  using Models;
  using MvvmCross.Logging;
  using System.Threading.Tasks;
  using MvvmCross;
  using Shared.Interfaces;
  using Shared.Models;
  using SkiaSharp;
  using UndoRedo;
  using Shared.KdaViewer;
  using Utils;
  using ViewModels;

  /// <inheritdoc cref="Rendering.IAnnotationManager"/>
  /// <inheritdoc cref="Rendering.IAnnotationProvider"/>
  public class AnnotationManager : IAnnotationManager, IAnnotationProvider
  {
    private const int ProgressPathChunkSize = 100;

    private readonly IScoreContext _scoreContext;
    private readonly Func<AnnotationXamarinViewModel> _annotationViewModelProvider;
    private readonly Func<AnnotationLayerViewModel> _layerViewModelProvider;
    private readonly ScoreHistory _scoreHistory;
    private readonly IKdaViewState _viewState;
    private readonly IDrawElementFactory _drawElementFactory;
    private readonly SKSize _moveHitTestInflation;

    /// <summary>
    /// Strokes being drawn, keyed by the id given to StartNewPath. One id can hold several paths,
    /// and only the last path of its list receives points or is closed.
    /// </summary>
    private IDictionary<long, List<SKPath>> inProgressPaths;
    /// <summary>
    /// Pages awaiting persistence. As a set it keeps each page once, and being sorted it makes
    /// PersistPendingChanges write pages in ascending order.
    /// </summary>
    private ISet<int> _persistPendingPages;

    private readonly IMvxLog _log;

    /// <summary>
    /// The provider is called on each access, so every use reads whatever view model it returns at
    /// that moment.
    /// </summary>
    private AnnotationXamarinViewModel _annotationViewModel => _annotationViewModelProvider();

    private AnnotationLayerViewModel _layerViewModel => _layerViewModelProvider();


    /// <summary>
    /// Initializes an instance of type <see cref="Rendering.AnnotationManager"/>
    /// </summary>
    internal AnnotationManager(
      Func<AnnotationXamarinViewModel> annotationXamarinViewModelProvider,
      Func<AnnotationLayerViewModel> layerViewModelProvider,
      IMvxLogProvider logProvider,
      ScoreHistory scoreHistory,
      IScoreContext scoreContext,
      IKdaViewState viewState,
      IDrawElementFactory drawElementFactory)
    {
      // Any null dependency makes construction throw ArgumentNullException.
      _annotationViewModelProvider = annotationXamarinViewModelProvider ?? throw new ArgumentNullException(nameof(annotationXamarinViewModelProvider));
      _layerViewModelProvider = layerViewModelProvider ?? throw new ArgumentNullException(nameof(layerViewModelProvider));
      _log = logProvider?.GetLogFor<AnnotationManager>() ?? throw new ArgumentNullException(nameof(logProvider));
      _scoreHistory = scoreHistory ?? throw new ArgumentNullException(nameof(scoreHistory));
      _scoreContext = scoreContext ?? throw new ArgumentNullException(nameof(scoreContext));
      _viewState = viewState ?? throw new ArgumentNullException(nameof(viewState));
      _drawElementFactory = drawElementFactory ?? throw new ArgumentNullException(nameof(drawElementFactory));

      _moveHitTestInflation = new SKSize(16, 16);
      inProgressPaths = new Dictionary<long, List<SKPath>>();
      _persistPendingPages = new SortedSet<int>();
    }



    public string CurrentLayerId => _annotationViewModel.CurrentLayerId;

    public SKTypeface CurrentTypeface => _annotationViewModel.TypeFace;

    public SKBlendMode CurrentBlendMode => _annotationViewModel.SelectedBlendMode;



    /// <summary>
    /// Resets the buffer of points that existed before the path started.
    /// </summary>
    public void ResetInProgressPaths()
    {
      inProgressPaths.Clear();
    }

    /// <summary>
    /// Cleanup the props and resources
    /// </summary>
    public void Cleanup()
    {
      // Pages marked but not yet written are dropped here without being persisted.
      _scoreHistory.Forget();
      _persistPendingPages.Clear();
      ResetInProgressPaths();
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void StartNewPath(long id, SKPoint point)
    {
      // A second start on the same id keeps that id's earlier paths. The new path is appended and
      // becomes the one that MoveToPath extends.
      if (!inProgressPaths.ContainsKey(id))
        inProgressPaths[id] = new List<SKPath>();
      var path = new SKPath();
      path.MoveTo(point);
      inProgressPaths[id].Add(path);
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void MoveToPath(long id, SKPoint point)
    {
      if (inProgressPaths == null || inProgressPaths.Count == 0 || !inProgressPaths.ContainsKey(id) || inProgressPaths[id] == null || inProgressPaths[id].Count == 0)
      {
        return;
      }

      var path = inProgressPaths[id].Last();
      // RLineTo treats the point as an offset from the path's last point. For example, a last
      // point of (10,10) and a point of (2,-1) draw a line to (12,9). Calls for an id with no open
      // path are ignored.
      path.RLineTo(point);
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void ClosePath(long id, SKPoint point)
    {
      // The point argument is not added to the path. The path is closed back to its start and
      // taken out of the in-progress list, so GetInProgressPaths no longer returns it.
      if (inProgressPaths == null || !inProgressPaths.ContainsKey(id) || inProgressPaths[id] == null || inProgressPaths[id].Count == 0) return;
      var path = inProgressPaths[id].Last();
      path.Close();
      inProgressPaths[id].RemoveAt(inProgressPaths[id].Count - 1);

      // The element takes the current layer id, paint, resource id and size modifier, plus the
      // layout size truncated to whole numbers. AddWithHistory then adds it and records an undo
      // item.
      var drawElement = _drawElementFactory.CreateDrawElementFromPath(CurrentLayerId, path, _scoreContext.GetCurrentPaint(), (int)_scoreContext.LayoutSize.Width, (int)_scoreContext.LayoutSize.Height, _scoreContext.ResourceId, _scoreContext.GetAnnotationSizeModifierForCurrentLayout());
      AddWithHistory(drawElement);
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void CancelPath(long id)
    {
      // This clears the in-progress paths of every id, not only the one passed in.
      ResetInProgressPaths();
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void Remove(DrawElement drawElement)
    {
      if (drawElement == null) return;
      foreach (var layer in _annotationViewModel.Layers)
      {
        // The element is removed from the first layer that holds it, and its page is marked only
        // when a removal actually happened.
        if (layer.DrawElements.Remove(drawElement))
        {
          RequirePersistanceForPage(drawElement.PageNumber);
          break;
        }
      }
    }

    public void RemoveWithHistory(DrawElement drawElement)
    {
      Remove(drawElement);
      // Remove is given as the first delegate and Add as the second; AddWithHistory passes them in
      // the opposite order.
      _scoreHistory.RegisterItem(new DelegatingHistoryItem(drawElement, Remove, Add));
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void Move(DrawElement drawElement, SKPoint moveDelta)
    {
      if (drawElement == null) return;

      // moving logic is dumb. Regardless of the elements current or original page, 
      // searches for an element in all layers.
      void MoveInternal()
      {
        foreach (var layer in _annotationViewModel.Layers)
        {
          foreach (var elem in layer.DrawElements)
          {
            // The path is offset in place. The break leaves only the inner loop, so the remaining
            // layers are still searched.
            if (elem.Equals(drawElement))
            {
              // Bounds follow the moved path, so later hit tests and culling see the new
              // position.
              elem.SkPath.Offset(moveDelta.X, moveDelta.Y);
              break;
            }
          }
        }
        // The page is marked even when no layer held the element.
        RequirePersistanceForPage(drawElement.PageNumber);
      }

      MoveInternal();
      _scoreHistory.RegisterItem(new MoveScoreHistoryItem(drawElement, moveDelta));
    }

    public void AddWithHistory(DrawElement drawElement)
    {
      Add(drawElement);
      _scoreHistory.RegisterItem(new DelegatingHistoryItem(drawElement, Add, Remove));
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void Add(DrawElement drawElement)
    {
      if (drawElement == null) return;
      // The element goes into the layer whose id matches CurrentLayerId, or else into the first
      // layer. With no layers at all, nothing is added and no page is marked.
      var activeLayer = _annotationViewModel.Layers.FirstOrDefault(layer => layer.Id == CurrentLayerId) ?? _annotationViewModel.Layers.FirstOrDefault();
      if (activeLayer == null) return;
      activeLayer.DrawElements.Add(drawElement);
      RequirePersistanceForPage(drawElement.PageNumber);
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void RemoveLastFromHistory()
    {
      // first find the current layer element
      ObservableCollection<DrawElement> currentLayer = null;

      // This finds the layer by its IsCurrent flag, whereas Add matches on CurrentLayerId. The
      // element removed is chosen by TimeAdded, and no history item is recorded.
      foreach (var layer in _annotationViewModel.Layers)
      {
        if (layer.IsCurrent)
        {
          currentLayer = layer.DrawElements;
          break;
        }
      }

      if (currentLayer == null) return;

      // find the latest element  
      DrawElement lastElement = null;
      // Elements whose TimeAdded equals DateTime.MinValue are never picked, and on equal times
      // the first one wins; if none is found, Remove(null) does nothing.
      var lastUpdate = DateTime.MinValue;
      foreach (var element in currentLayer)
      {
        if (element.TimeAdded <= lastUpdate) continue;
        lastUpdate = element.TimeAdded;
        lastElement = element;
      }

      Remove(lastElement);
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void RemoveById(string elementId, int pageNumber)
    {
      // pageNumber plays no part in matching. Elements are matched by Id only.
      if (_annotationViewModel.Layers == null || _annotationViewModel.Layers.Count == 0)
      {
        return;
      }
      foreach (var layer in _annotationViewModel.Layers)
      {
        foreach (var element in layer.DrawElements)
        {
          // Remove changes layer.DrawElements while it is being enumerated. The break right after
          // the removal keeps the enumerator from advancing, and the outer loop still removes the
          // same id from other layers.
          if (element.Id != elementId) continue;
          lock (element)
          {
            Remove(element);
            _log.Debug($"Removed text annotation communicated through cosmos change feed | RemoveById(@elementId) \n" +
              $"Score Id : {element.ResourceRef} | Page Number :  {element.PageNumber} | Layer : {layer.Order} \n" +
              $"Element Id : {elementId}");
          }
          break;
        }
      }
    }

    /// <inheritdoc cref="Rendering.IAnnotationManager"/>
    public void RequirePersistanceForPage(int pageNumber)
    {
      // Any failure while marking the page is logged rather than thrown.
      try
      {
        lock (_persistPendingPages)
          _persistPendingPages.Add(pageNumber);
      }
      catch (Exception ex)
      {
        _log.Error(ex, ex.Message);
      }
    }

    /// <summary>
    /// Sets the current layer to draw on
    /// </summary>
    /// <param name="layerId">Layer Id</param>
    /// <param name="temporary">Should the current layer be set temporarily without persisting it</param>
    public void SetCurrentLayer(string layerId, bool temporary)
    {
      // The temporary flag does not reach the view model.
      _annotationViewModel.SetCurrentLayer(layerId);
    }

    /// <summary>
    /// A paint for drawing the element: its own paint, or a round black pen when it has none;
    /// text without a typeface gets the current one.
    /// </summary>
    public SKPaint CreateBaseSkPaint(DrawElement drawElement)
    {
      // The element's paint is cloned, so the round caps and joins set below, and any changes made
      // by the caller, leave the stored paint untouched. Disposing the result is up to the caller.
      var paint = drawElement?.SkPaint?.Clone() ?? new SKPaint
      {
        Color = SKColors.Black,
        Style = SKPaintStyle.Stroke,
        StrokeWidth = 2,
        IsAntialias = true
      };
      paint.StrokeCap = SKStrokeCap.Round;
      paint.StrokeJoin = SKStrokeJoin.Round;
      if (!string.IsNullOrEmpty(drawElement?.Text) && paint.Typeface == null)
        paint.Typeface = CurrentTypeface;
      return paint;
    }

    public IEnumerable<SKPath> GetInProgressPaths()
    {
      // Flattens every id's paths into a list taken at call time.
      return inProgressPaths.Values.SelectMany(paths => paths).ToList();
    }

    /// <summary>
    /// Elements of the visible layers on the page, layer by layer, oldest first.
    /// </summary>
    public IEnumerable<DrawElement> GetRenderableAnnotations(int pageNumber)
    {
      // Visible layers are ordered by Order, and each layer's elements on the page by TimeAdded.
      // Later items are drawn over earlier ones.
      return _annotationViewModel.Layers
        .Where(layer => layer.IsVisible)
        .OrderBy(layer => layer.Order)
        .SelectMany(layer => layer.DrawElements.Where(element => element.PageNumber == pageNumber).OrderBy(element => element.TimeAdded))
        .ToList();
    }

    /// <summary>
    /// Elements of the current layer on the page, oldest first.
    /// </summary>
    public IEnumerable<DrawElement> GetOrderedAnnotationsFromTheCurrentLayer(int pageNumber)
    {
      // The layer matching CurrentLayerId is preferred, then one flagged IsCurrent. If neither
      // exists, the result is empty.
      var layer = _annotationViewModel.Layers.FirstOrDefault(item => item.Id == CurrentLayerId)
                  ?? _annotationViewModel.Layers.FirstOrDefault(item => item.IsCurrent);
      if (layer == null) return Enumerable.Empty<DrawElement>();
      return layer.DrawElements.Where(element => element.PageNumber == pageNumber).OrderBy(element => element.TimeAdded).ToList();
    }

    /// <summary>
    /// The layers of the score with their elements.
    /// </summary>
    public IList<DrawingLayer> Layers => _annotationViewModel.Layers;

    public IEnumerable<DrawElement> DrawElements => _annotationViewModel.Layers.SelectMany(layer => layer.DrawElements).ToList();

    public void RefreshPath(DrawElement drawElement)
    {
      foreach (var layer in _annotationViewModel.Layers)
      {
        // Assigning the same instance back to its index makes the collection report a replacement.
        // Only the first layer holding the element is affected, and no page is marked.
        var index = layer.DrawElements.IndexOf(drawElement);
        if (index < 0) continue;
        layer.DrawElements[index] = drawElement;
        return;
      }
    }

    public bool Exists(DrawElement element)
    {
      return element != null && _annotationViewModel.Layers.Any(layer => layer.DrawElements.Contains(element));
    }

    /// <summary>
    /// Replaces the element with the same id; false when no layer holds one.
    /// </summary>
    public bool Update(DrawElement item)
    {
      if (item == null) return false;
      foreach (var layer in _annotationViewModel.Layers)
      {
        // Matching is by Id, not by instance. Only the page of the new item is marked, so if the
        // item's page number changed, the old page is not marked.
        var existing = layer.DrawElements.FirstOrDefault(element => element.Id == item.Id);
        if (existing == null) continue;
        layer.DrawElements[layer.DrawElements.IndexOf(existing)] = item;
        RequirePersistanceForPage(item.PageNumber);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Reads the stored annotations of the pages into their layers; elements already loaded are
    /// kept once.
    /// </summary>
    public async Task LoadAnnotations(IList<int> pageNumbers)
    {
      // The store is resolved from the container on each call, and pages are read one after
      // another.
      var store = Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>();
      var resourceRef = _scoreContext.ResourceId;
      foreach (var pageNumber in pageNumbers)
      {
        var stored = await store.FindBy(resourceRef, pageNumber);
        if (stored?.DrawElements == null) continue;
        foreach (var dto in stored.DrawElements.Where(dto => !dto.Undone))
        {
          var layer = _annotationViewModel.Layers.FirstOrDefault(item => item.Id == dto.LayerId);
          if (layer == null)
          {
            // A layer id not seen before gets a new layer with Order equal to the current count.
            // For example, with three layers it gets Order 3. The new layer is made current when
            // its id equals CurrentLayerId.
            layer = new DrawingLayer(dto.LayerId, _annotationViewModel.Layers.Count) { IsCurrent = dto.LayerId == CurrentLayerId };
            _annotationViewModel.Layers.Add(layer);
          }
          // Elements whose id is already in the layer are skipped, so loading a page again does
          // not duplicate them.
          if (layer.DrawElements.Any(element => element.Id == dto.Id)) continue;
          layer.DrawElements.Add(_drawElementFactory.CreateDrawElementFromDto(dto, resourceRef, pageNumber));
        }
      }
    }

    /// <summary>
    /// Writes every page marked as changed: all its elements, of every layer, as one stored page.
    /// </summary>
    public async Task PersistPendingChanges()
    {
      int[] pages;
      lock (_persistPendingPages)
      {
        // The set is copied and cleared under the lock, so pages marked while writes are awaited
        // wait for the next call. If the store throws, the pages not yet written are no longer
        // pending.
        pages = _persistPendingPages.ToArray();
        _persistPendingPages.Clear();
      }
      if (pages.Length == 0) return;

      var store = Mvx.IoCProvider.Resolve<IInstrumentPageAnnotationDataStore>();
      var resourceRef = _scoreContext.ResourceId;
      foreach (var pageNumber in pages)
      {
        // A page that is already stored keeps its id. Otherwise a new page record is created with
        // a fresh Guid.
        var page = await store.FindBy(resourceRef, pageNumber) ?? new InstrumentPageAnnotationDto
        {
          Id = Guid.NewGuid().ToString(),
          ResourceRef = resourceRef,
          PageNumber = pageNumber
        };
        // The stored element list is replaced as a whole, so elements removed from the page
        // disappear from the stored record.
        page.DrawElements = _annotationViewModel.Layers
          .SelectMany(layer => layer.DrawElements.Where(element => element.PageNumber == pageNumber))
          .Select(ToDto)
          .ToList();
        await store.AddOrUpdateItemAsync(page);
      }
    }

    internal static DrawElementDto ToDto(DrawElement element)
    {
      var paint = element.SkPaint;
      // Enums and the colour are stored as strings. Without a paint, stroke width and text size
      // become 0, antialiasing false, and the other paint fields null.
      return new DrawElementDto
      {
        Id = element.Id,
        LayerId = element.LayerId,
        IsSmartPen = element.IsSmartPen,
        IsSimplified = element.IsSimplified,
        Svg = element.SkPath?.ToSvgPathData(),
        PathFillType = element.SkPath?.FillType.ToString(),
        Color = paint?.Color.ToString(),
        StrokeWidth = paint?.StrokeWidth ?? 0,
        BlendMode = paint?.BlendMode.ToString(),
        Style = paint?.Style.ToString(),
        TextSize = paint?.TextSize ?? 0,
        Typeface = paint?.Typeface?.FamilyName,
        IsAntiAlias = paint?.IsAntialias ?? false,
        Text = element.Text,
        X = element.SkPoint.X,
        Y = element.SkPoint.Y,
        CanvasWidth = element.CanvasWidth,
        CanvasHeight = element.CanvasHeight,
        TimeAdded = element.TimeAdded,
        Version = element.Version,
        CanvasScale = element.CanvasScale,
        ScreenScale = element.ScreenScale,
        ScreenResolutionWidth = element.ScreenResolutionWidth,
        ScreenResolutionHeight = element.ScreenResolutionHeight,
        Tool = (int)element.Tool,
        PresetSymbolId = element.PresetSymbolId
      };
    }
  }

}
