/*
 * Sign-up details. Only the first and last names can be set; the email, password, cover URL and
 * AuthenticationMode are read-only through this contract.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Security
{
    public interface ISignupInfo
    {
        string FirstName { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }
        string LastName { [MethodImpl(MethodImplOptions.NoInlining)]get;[MethodImpl(MethodImplOptions.NoInlining)]set; }
        string Email { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        string Password { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        string CoverUrl { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        AuthenticationMode Mode { [MethodImpl(MethodImplOptions.NoInlining)]get; }
    }
}
