/*
 * Calls the test server through the invokers that CoreTestServices hands out. A good reply gives
 * back the server's model. An error reply becomes a PlatformInvokeException that carries the
 * status code. A dropped connection also becomes one, with IsLocal set. Before a call, the network
 * stub's FailuresLeft counter is set to make that many requests fail at the connection. The
 * sign-in test shows that the shared authentication service decides whether calls succeed: they
 * are refused before login and after logout.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Xunit;

namespace Wellevia.Tests.Core
{
    public class PlatformInvokeTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so Setup runs before each one.
        /// </summary>
        public PlatformInvokeTests() => CoreTestServices.Setup();

        [Fact]
        public async Task InvokeReturnsTheServersModelAndMapsAnErrorReply()
        {
            var artists = CoreTestServices.Invoker<IArtistApi>();

            var artist = await artists.Invoke(api => api.Get("ar-bach"));
            Assert.Equal("Johann Sebastian Bach", artist.Name);

            // The server doesn't know this reference and answers 404. IsLocal false marks this as
            // a server reply, not a transport failure.
            var error = await Assert.ThrowsAsync<PlatformInvokeException>(() => artists.Invoke(api => api.Get("ar-nobody")));
            Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
            Assert.False(error.IsLocal);
        }

        [Fact]
        public async Task RetryOutlastsALostConnectionThatFailsAPlainCall()
        {
            var artists = CoreTestServices.Invoker<IArtistApi>();

            CoreTestServices.Network.FailuresLeft = 1;
            // With one failure queued and no withRetry, that single lost connection reaches the
            // caller, and IsLocal is true.
            var error = await Assert.ThrowsAsync<PlatformInvokeException>(() => artists.Invoke2(api => api.Get("ar-bach")));
            Assert.True(error.IsLocal);

            CoreTestServices.Network.FailuresLeft = 2;
            // Two failures are queued, so with withRetry the call succeeds only if at least three
            // attempts are made.
            var artist = await artists.Invoke2(api => api.Get("ar-bach"), withRetry: true);
            Assert.Equal("ar-bach", artist.Id);
        }

        [Fact]
        public async Task CancellationIsMaskedUnlessAsked()
        {
            var users = CoreTestServices.Invoker<IUserProfileApi>();
            var cancelled = new CancellationToken(true);

            // The token is already cancelled. By default Invoke2 returns null instead of throwing.
            // With maskCancelled false the cancellation propagates, and ThrowsAnyAsync also
            // accepts subclasses such as TaskCanceledException.
            Assert.Null(await users.Invoke2(api => api.Grab(cancelled)));
            await Assert.ThrowsAnyAsync<System.OperationCanceledException>(() => users.Invoke2(api => api.Grab(cancelled), maskCancelled: false));
        }

        [Fact]
        public async Task BearerTokenIsSentOnceSignedIn()
        {
            var users = CoreTestServices.Invoker<IUserProfileApi>();
            // No one is signed in, so the profile call is refused with 401.
            var anonymous = await Assert.ThrowsAsync<PlatformInvokeException>(() => users.Invoke2(api => api.Grab(CancellationToken.None)));
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);

            // A wrong password gives an unsuccessful result rather than an exception.
            var wrongPassword = await CoreTestServices.Authentication.LoginWithCredentials("anna@example.com", "guess", null, CancellationToken.None);
            Assert.False(wrongPassword.IsSuccessful);

            var signIn = await CoreTestServices.Authentication.LoginWithCredentials("anna@example.com", "violin123", null, CancellationToken.None);
            Assert.True(signIn.IsSuccessful);
            var profile = await users.Invoke2(api => api.Grab(CancellationToken.None));
            Assert.Equal("Anna", profile.FirstName);

            // After logout the same call fails again.
            await CoreTestServices.Authentication.Logout();
            await Assert.ThrowsAsync<PlatformInvokeException>(() => users.Invoke2(api => api.Grab(CancellationToken.None)));
        }
    }
}
