/*
 * Mutable value type that bundles the refresh and identity tokens, the sign-in mode, the expiry
 * time and the claims.
 */
using System;

namespace Wellevia.ClientApp.Core.Security
{
    public struct TokenData
    {
        public string RefreshToken;

        public string IdentityToken;

        public AuthenticationMode AuthenticationMode;

        public DateTime ExpiresAt;

        public TokenClaims Claims;
    }
}
