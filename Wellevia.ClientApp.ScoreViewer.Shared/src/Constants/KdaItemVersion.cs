/*
 * Item version numbers; the current one equals ThumbnailSizeUpdated, 1.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Constants
 {
     public static class KdaItemVersion
     {
         public const int ThumbnailSizeUpdated = 1;

         public const int CurrentVersion = 1;
     }
 }
