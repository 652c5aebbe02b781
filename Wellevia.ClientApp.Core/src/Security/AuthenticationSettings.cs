/*
 * Supplies the client credentials and scope for token requests from shared constants, and builds
 * the token and revocation URLs from a base string given at construction, caching each on first
 * read.
 */
using Refit;

namespace Wellevia.ClientApp.Core.Security
{
    public class AuthenticationSettings
    {
        public AuthenticationSettings(string tokenEndpointBase)
        {
            _tokenEndpointBase = tokenEndpointBase;
        }

        #region Properties
        public string ClientId { get; } = Utils.Constants.SocialAuthSettings.ClientId;
        public string ClientSecret { get; } = Utils.Constants.SocialAuthSettings.ClientSecret;
        public string Scope { get; } = Utils.Constants.SocialAuthSettings.AuthScope;
        /// <summary>
        /// Built on first read and cached, so the value is fixed by the base passed to the
        /// constructor.
        /// </summary>
        public string TokenEndpoint => (_tokenEndpoint ?? (_tokenEndpoint = _tokenEndpointBase + "token"));
        /// <summary>
        /// Plain concatenation adds no separator: a base ending in "connect/" gives
        /// "connect/revocation", but one without the slash gives "connectrevocation".
        /// </summary>
        public string RevokeTokenEndpoint => (_revokeTokenEndpoint ?? (_revokeTokenEndpoint = _tokenEndpointBase + "revocation"));
        public string TokenEndpointBase => _tokenEndpointBase;
        private string _tokenEndpoint;
        private string _revokeTokenEndpoint;
        private string _tokenEndpointBase;
        #endregion
    }

}
