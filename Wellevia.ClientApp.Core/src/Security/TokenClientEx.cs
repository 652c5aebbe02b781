/*
 * IdentityModel token client built from just a token endpoint address. Each instance creates its
 * own new HttpClient.
 */
using System.Net.Http;
using IdentityModel;
using IdentityModel.Client;

namespace Wellevia.ClientApp.Core.Security
{    
    // https://tools.ietf.org/html/rfc6749#section-4.4
    // https://tools.ietf.org/html/rfc7523
    public class TokenClientEx : TokenClient
    {
        public TokenClientEx(string address) : base(new HttpClient(), new TokenClientOptions { Address = address })
        {
        }
    }
}
