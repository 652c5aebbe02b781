/*
 * Tells whether parts come from an Edition or a Worktitle.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Enums
 {
     public enum PartsSource
     {
         Edition,
         Worktitle
     }
 }
