/*
 * One constant: the carriage-return character as a string.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Constants
 {
     public static class TextToolConstants
     {
         public const string CarriageReturn = "\r";
     }
 }
