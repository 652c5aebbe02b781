/*
 * Checks whether the phone is verified and shows phone verification, each asynchronously returning
 * a flag.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services.PhoneVerification
{
    public interface IPhoneVerifier
    {
        Task<bool> IsVerified();
        Task<bool> ShowPhoneVerification();
    }
}
