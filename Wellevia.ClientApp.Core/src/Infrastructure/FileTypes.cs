/*
 * String constants naming file categories, so callers share one spelling for data, profile, image
 * and uploads.
 */
namespace Wellevia.ClientApp.Core.Infrastructure
{
    public static class FileTypes
    {
        public const string Data = "data";
        public const string Profile = "profile";
        public const string Image = "image";
        public const string Uploads = "uploads";
    }
}
