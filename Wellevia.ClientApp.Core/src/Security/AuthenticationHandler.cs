using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Security
{
    /// <summary>
    /// Signs in at the identity server's token endpoint and keeps the session: the refresh token,
    /// identity token and claims go to the token storage, the access token stays in memory and is
    /// renewed with the refresh token once it has expired.
    /// </summary>
    public class AuthenticationHandler : IAuthenticationHandler, IAccessTokenProvider
    {
        private const string InvalidGrant = "invalid_grant";

        private readonly ITokenStorage _tokenStorage;
        private readonly AuthenticationSettings _settings;
        private readonly HttpClient _httpClient = new HttpClient();
        private readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1);
        private string _accessToken;
        private DateTime _expiresAt;

        public AuthenticationHandler(ITokenStorage tokenStorage, AuthenticationSettings settings)
        {
            _tokenStorage = tokenStorage;
            _settings = settings;
        }

        public Task<OperationResult> LoginWithCredentials(string username, string password, Func<Task<bool>> isSafeToTransferReceipt, CancellationToken cancellationToken)
        {
            return RequestTokens(AuthenticationMode.Custom,
                client => client.RequestPasswordTokenAsync(username, password, _settings.Scope, cancellationToken: cancellationToken),
                context => context.Email = username);
        }

        /// <summary>
        /// The receipt is sent to the token endpoint as a "receipt" grant; the profile it belongs to
        /// comes back as the signup info.
        /// </summary>
        public async Task<OperationResult<SignupInfo>> LoginWithReceipt(ReceiptModel receiptModel, CancellationToken cancellationToken)
        {
            var parameters = new Parameters { { "receipt", JsonConvert.SerializeObject(receiptModel) } };
            var result = await RequestTokens(AuthenticationMode.Receipt,
                client => client.RequestTokenAsync("receipt", parameters, cancellationToken));
            if (!result.IsSuccessful)
                return new OperationResult<SignupInfo>(result.Errors);
            var context = ((OperationResult<LoginContext>)result).Model;
            return new OperationResult<SignupInfo>(new SignupInfo { Email = context.Email, FirstName = context.FirstName, LastName = context.LastName, Mode = AuthenticationMode.Receipt });
        }

        /// <summary>
        /// The provider's own sign-in answers with its token for the account signed in there; that
        /// token is sent to the token endpoint as an "external" grant naming the provider.
        /// </summary>
        public async Task<OperationResult> SocialLogin(AuthenticationMode authenticationMode, Func<Task<bool>> isSafeToTransferReceipt, CancellationToken cancellationToken)
        {
            var signIn = await _httpClient.PostAsync(_settings.TokenEndpointBase + "external/" + authenticationMode, null, cancellationToken);
            if (!signIn.IsSuccessStatusCode)
                return new OperationResult<LoginContext>(new List<string> { $"{authenticationMode}: no account signed in ({(int)signIn.StatusCode})" });
            var providerToken = JsonConvert.DeserializeAnonymousType(await signIn.Content.ReadAsStringAsync(), new { token = "" }).token;

            var parameters = new Parameters { { "provider", authenticationMode.ToString() }, { "token", providerToken } };
            return await RequestTokens(authenticationMode,
                client => client.RequestTokenAsync("external", parameters, cancellationToken));
        }

        /// <summary>
        /// Exchanges a one-time token (from an app link or the magic link mail) for a session.
        /// </summary>
        public Task<OperationResult> SignInWithAuthToken(string authToken, AuthenticationMode authenticationMode, CancellationToken cancellationToken)
        {
            var parameters = new Parameters { { "token", authToken } };
            return RequestTokens(authenticationMode,
                client => client.RequestTokenAsync("auth_token", parameters, cancellationToken));
        }

        /// <summary>
        /// Revokes the refresh token at the server when it can be reached, and forgets the session
        /// on this device in any case.
        /// </summary>
        public async Task<OperationResult> Logout()
        {
            var tokenData = await _tokenStorage.Get();
            _accessToken = null;
            await _tokenStorage.Delete();
            if (tokenData?.RefreshToken != null)
            {
                try
                {
                    await _httpClient.RevokeTokenAsync(new TokenRevocationRequest
                    {
                        Address = _settings.RevokeTokenEndpoint,
                        ClientId = _settings.ClientId,
                        Token = tokenData.Value.RefreshToken,
                        TokenTypeHint = "refresh_token"
                    });
                }
                catch (HttpRequestException)
                {
                    // The server forgets the token when it expires.
                }
            }
            return OperationResult.Successful;
        }

        public async Task RefreshToken(CancellationToken cancellationToken = default)
        {
            var tokenData = await _tokenStorage.Get();
            if (tokenData?.RefreshToken == null)
                return;

            var response = await new TokenClientEx(_settings.TokenEndpoint).RequestRefreshTokenAsync(tokenData.Value.RefreshToken, _settings.Scope, cancellationToken: cancellationToken);
            if (response.IsError)
            {
                if (response.Error == InvalidGrant)
                {
                    await Logout();
                    return;
                }
                throw new PlatformInvokeException(response.ErrorDescription ?? response.Error, response.Exception, response.HttpStatusCode, response.Raw,
                    response.ErrorType == ResponseErrorType.Exception);
            }

            await StoreTokens(new LoginContext(tokenData.Value.AuthenticationMode, response.RefreshToken, response.AccessToken,
                response.IdentityToken ?? tokenData.Value.IdentityToken, response.ExpiresIn));
        }

        public async Task StoreTokens(LoginContext loginContext)
        {
            _accessToken = loginContext.AccessToken;
            _expiresAt = DateTime.UtcNow.AddSeconds(loginContext.ExpiresIn);
            await _tokenStorage.Store(new TokenData
            {
                RefreshToken = loginContext.RefreshToken,
                IdentityToken = loginContext.IdentityToken,
                AuthenticationMode = loginContext.AuthenticationMode,
                ExpiresAt = _expiresAt,
                Claims = await ReadClaims(loginContext.AccessToken)
            });
        }

        /// <summary>
        /// The access token of the session, renewed first when it has expired; null when nobody is
        /// signed in.
        /// </summary>
        public async Task<string> GetAccessToken()
        {
            // Requests may be sent from a thread that then blocks on their result (the main
            // thread included), so nothing here waits to come back to the caller's context.
            await _refreshLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_accessToken == null || DateTime.UtcNow >= _expiresAt)
                {
                    _accessToken = null;
                    await Task.Run(() => RefreshToken()).ConfigureAwait(false);
                }
                return _accessToken;
            }
            finally
            {
                _refreshLock.Release();
            }
        }

        private async Task<OperationResult> RequestTokens(AuthenticationMode mode, Func<TokenClientEx, Task<TokenResponse>> request, Action<LoginContext> fill = null)
        {
            var response = await request(new TokenClientEx(_settings.TokenEndpoint));
            if (response.IsError)
                return new OperationResult<LoginContext>(new List<string> { response.ErrorDescription ?? response.Error });

            var context = new LoginContext(mode, response.RefreshToken, response.AccessToken, response.IdentityToken, response.ExpiresIn);
            fill?.Invoke(context);
            await StoreTokens(context);
            return new OperationResult<LoginContext>(context);
        }

        /// <summary>
        /// The session's claims as the identity server's user info endpoint reports them.
        /// </summary>
        private async Task<TokenClaims> ReadClaims(string accessToken)
        {
            var userInfo = await _httpClient.GetUserInfoAsync(new UserInfoRequest
            {
                Address = _settings.TokenEndpointBase + "userinfo",
                Token = accessToken
            });
            return new TokenClaims((userInfo.IsError ? Enumerable.Empty<System.Security.Claims.Claim>() : userInfo.Claims).ToLookup(c => c.Type, c => c.Value));
        }
    }
}
