/*
 * Outcome of a token refresh: success, invalid grant or another error.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public enum TokenRefreshStatus
    {
        Success,
        InvalidGrant,
        UnknownError
    }
}
