namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using KdaViewer.Models;
  using Controls.AnnotationLayers;
  using Models;
  using SkiaSharp;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  /// <summary>
  /// Responsible for managing rendering customizations.
  /// </summary>
  public interface IAnnotationManager : IAnnotationProvider
  {
    /// <summary>
    /// The id of the current layer being drawn into.
    /// </summary>
    string CurrentLayerId { get; }

    /// <summary>
    /// The typeface currently selected for drawing
    /// </summary>
    SKTypeface CurrentTypeface { get; }

    /// <summary>
    /// The <see cref="SKBlendMode"/> currently selected for drawing
    /// </summary>
    SKBlendMode CurrentBlendMode { get; }

    /// <summary>
    /// Cleanup the props and resources
    /// </summary>
    void Cleanup();

    /// <summary>
    /// Resets the buffer of points that existed before the path started.
    /// </summary>
    void ResetInProgressPaths();

    /// <summary>
    /// Starts a new path used for free-hand drawing.
    /// </summary>
    /// <param name="point">Represents the starting point of the path.</param>
    void StartNewPath(long id, SKPoint point);

    /// <summary>
    /// Used to indicate that a new point in a path should be drawn.
    /// </summary>
    /// <param name="point">The point to draw.</param>
    void MoveToPath(long id, SKPoint point);

    /// <summary>
    /// Closes a path and adds it to the score as a <see cref="DrawElement"/>.
    /// </summary>
    /// <param name="point">The last point in the path.</param>
    void ClosePath(long id, SKPoint point);

    /// <summary>
    /// Cancels a path.
    /// </summary>
    void CancelPath(long id);

    /// <summary>
    /// Removes a <see cref="DrawElement"/> from the score.
    /// </summary>
    /// <param name="drawElement">The element to remove.</param>
    void Remove(DrawElement drawElement);

    /// <summary>
    /// Removes a <see cref="DrawElement"/> from the score.
    /// </summary>
    /// <param name="drawElement">The element to remove.</param>
    void RemoveWithHistory(DrawElement drawElement);

    /// <summary>
    /// Moves a <see cref="DrawElement"/> using skia's <see cref="SKPath.Move"/> method.
    /// </summary>
    /// <param name="drawElement">The element to move.</param>
    /// <param name="moveDelta">Represents the delta to move the element by.</param>
    void Move(DrawElement drawElement, SKPoint moveDelta);

    /// <summary>
    /// Adds a <see cref="DrawElement"/> to the score with history update.
    /// </summary>
    /// <param name="drawElement">The element to add.</param>
    void AddWithHistory(DrawElement drawElement);

    /// <summary>
    /// Adds a <see cref="DrawElement"/> to the score.
    /// </summary>
    /// <param name="drawElement">The element to add.</param>
    void Add(DrawElement drawElement);

    /// <summary>
    /// Removes the most recent draw element from history
    /// </summary>
    void RemoveLastFromHistory();

    /// <summary>
    /// Removes a <see cref="DrawElement"/> from the score by the element ID.
    /// </summary>
    /// <param name="elementId">The element id to remove.</param>
    /// <param name="pageNumber">The page number the element belongs to.</param>
    void RemoveById(string elementId, int pageNumber);

    /// <summary>
    /// Adds the page number to the persistence schedule
    /// </summary>
    /// <param name="pageNumber">The page number</param>
    void RequirePersistanceForPage(int pageNumber);

    /// <summary>
    /// Sets the current layer to draw on
    /// </summary>
    /// <param name="layerId">Layer Id</param>
    /// <param name="temporary">Should the current layer be set temporarily without persisting it</param>
    void SetCurrentLayer(string layerId, bool temporary);

    Task LoadAnnotations(IList<int> pageNumbers);

    bool Exists(DrawElement element);

    bool Update(DrawElement item);

    /// <summary>
    /// Every element of every layer.
    /// </summary>
    IEnumerable<DrawElement> DrawElements { get; }

    /// <summary>
    /// The element's path changed in place (or how it is to be shown did): its layer reports it
    /// as replaced, so it is drawn again.
    /// </summary>
    void RefreshPath(DrawElement drawElement);
  }
}
