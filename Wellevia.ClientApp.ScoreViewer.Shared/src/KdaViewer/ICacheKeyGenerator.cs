/*
 * Turns a source string into a cache key.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
 {
     public interface ICacheKeyGenerator
     {
         string Get(string source);
     }

}
