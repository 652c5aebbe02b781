/*
 * Horizontal alignment of a tooltip: left, mid or right.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Enums
 {
     public enum ToolTipAligment
     {
         Left,

         Mid,

         Right
     }
 }
