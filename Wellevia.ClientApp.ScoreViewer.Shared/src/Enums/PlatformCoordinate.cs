/*
 * Names one of the two axes, X or Y, of a platform coordinate.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Enums
 {
     public enum PlatformCoordinate
     {
         XAxis,

         YAxis
     }
 }
