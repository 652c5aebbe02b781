/*
 * Deletes what is at a path and returns a bool.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Interfaces
 {
     public interface IFileDelete
     {
         bool Delete(string path);
     }
 }
