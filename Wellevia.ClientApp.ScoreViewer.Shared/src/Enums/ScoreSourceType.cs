/*
 * Names the kind of source a score comes from, such as publisher, user, preview or local upload.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Enums
 {
     public enum ScoreSourceType
     {
         Publisher,
         User,
         Preview,
         LocalUpload,
         UserFileRef,
         KnownSource,
         Unknown,
         File
     }
 }
