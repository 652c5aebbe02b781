/*
 * String keys for tracking values: a preview token id, a deep link and a tracker id.
 */
namespace Wellevia.ClientApp.Core.Services.Tracking
{
    public static class TrackingKeys
    {
        public const string PreviewTokenId = "wellevia_preview_token_id";
        public const string DeepLink = "wellevia_deep_link";
        public const string WelleviaTrackerId = "wellevia_nt";
    }
}
