/*
 * Holds the result of a token refresh: the new tokens, an expiry value, a status and an error
 * text. The constructor and every setter are private, so values can only be assigned from inside
 * this class.
 */
using IdentityModel.Client;

namespace Wellevia.ClientApp.Core.Models
{
    public class RefreshTokenResult
    {
        private RefreshTokenResult()
        {
        }

        public string RefreshToken {
            private set;
            get;
        }
        public string AccessToken
        {
            private set;
            get;
        }
        public string IdentityToken
        {
            private set;
            get;
        }
        public int ExpiresIn
        {
            private set;
            get;
        }
        public TokenRefreshStatus Status
        {
            private set;
            get;
        }
        public string Error
        {
            private set;
            get;
        }
    }
}
