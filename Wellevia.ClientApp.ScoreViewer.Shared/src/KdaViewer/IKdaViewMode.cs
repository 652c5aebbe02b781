/*
 * Exposes only whether the view is in navigation mode; KdaViewState implements it.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
 {
     public interface IKdaViewMode
     {
         bool IsNavigationMode { get; }
     }
 }
