/*
 * String constants naming the outcomes a download can end with: cancelled, out of memory, a
 * generic error, no pages to process, no internet.
 */
namespace Wellevia.ClientApp.ScoreViewer.Shared.Constants
 {
     public static class DownloadErrorMessages
     {
         public const string Cancelled = "download_cancelled_message";
 
         public const string OutOfMemory = "download_out_of_memory_message";
 
         public const string GenericError = "download_generic_error_message";
 
         public const string NoPagesToProcess = "download_no_pages_to_process";

         public const string NoInternet = "download_no_internet_connection";
     }
 }
