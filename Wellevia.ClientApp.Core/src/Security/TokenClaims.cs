/*
 * Reads four values from a token's claims, grouped by claim name: two flags parsed as booleans and
 * two strings, each taken from the first value under its name.
 */
using System.Linq;

namespace Wellevia.ClientApp.Core.Security
{
    public struct TokenClaims
    {
        private const string AutoProfileClaim = "wellevia_auto_profile";
        private const string OpenAthensScopeClaim = "oa_scope";
        private const string GSuiteDomainClaim = "gsuite_domain";

        public TokenClaims(ILookup<string, string> claims)
        {
            // A missing claim, or one with no values, gives false or null; a present boolean value
            // must read true or false in any letter case, or bool.Parse throws FormatException.
            IsPhoneVerified = claims.Contains("phone_verified") && bool.Parse(claims["phone_verified"].FirstOrDefault() ?? "false");
            IsAutoProfile = claims.Contains(AutoProfileClaim) && bool.Parse(claims[AutoProfileClaim].FirstOrDefault() ?? "false");
            GSuiteDomain = claims.Contains(GSuiteDomainClaim) ? claims[GSuiteDomainClaim].FirstOrDefault() : null;
            OpenAthensScope = claims.Contains(OpenAthensScopeClaim) ? claims[OpenAthensScopeClaim].FirstOrDefault() : null;
        }

        public bool IsPhoneVerified;

        public bool IsAutoProfile;

        public string GSuiteDomain;

        public string OpenAthensScope;
    }
}
