namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
  using KdaViewer.Models;
  using Models;
  using SkiaSharp;
  using System.Collections.Generic;
  using System.Threading.Tasks;
  using SkiaSharp.Views.Forms;

  /// <summary>
  /// This interface is implemented by a class that is responsible for the provisioning of data used for score annotations.
  /// </summary>
  public interface IAnnotationProvider
  {
    /// <summary>
    /// Creates a base <see cref="SKPaint"/> out of the <see cref="DrawElement"/> data
    /// </summary>
    /// <param name="drawElement">The <see cref="DrawElement"/> to be converted into a <see cref="SKPaint"/></param>
    /// <returns>An instance of <see cref="SKPaint"/></returns>
    SKPaint CreateBaseSkPaint(DrawElement drawElement);

    IEnumerable<DrawElement> GetRenderableAnnotations(int pageNumber);

    IEnumerable<DrawElement> GetOrderedAnnotationsFromTheCurrentLayer(int pageNumber);

    IEnumerable<SKPath> GetInProgressPaths();

    Task PersistPendingChanges();

    void RequirePersistanceForPage(int pageNumber);
  }
}
