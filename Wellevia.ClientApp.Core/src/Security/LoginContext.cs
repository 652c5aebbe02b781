/*
 * Holds what a sign-in yields: the authentication mode, the refresh, access and identity tokens
 * and an expiry count, plus profile details that are added afterwards.
 */
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Security
{
    public class LoginContext
    {

        #region ctor

        public LoginContext(AuthenticationMode authenticationMode,  string refreshToken, string accessToken, string identityToken, int expiresIn)
        {
            AuthenticationMode = authenticationMode;
            RefreshToken = refreshToken;
            AccessToken = accessToken;
            IdentityToken = identityToken;
            ExpiresIn = expiresIn;
        }
        #endregion

        #region Properties
        public AuthenticationMode AuthenticationMode { get; }
        public string RefreshToken { get; }
        public string AccessToken { get; }
        public string IdentityToken { get; }
        public int ExpiresIn { get; }
        /// <summary>
        /// Name, cover URL, email and password have internal setters, so code outside this assembly
        /// can only read them; until something fills them in they are null.
        /// </summary>
        public string FirstName { get; internal set; }
        public string LastName { get; internal set; }
        public string CoverUrl { get; internal set; }
        public string Email { get; internal set; }
        public string Password { get; internal set; }
        #endregion
    }
}
