/*
 * Mutable ISignupInfo implementation that carries a first and last name, an email, a password, a
 * cover URL and an authentication mode. It does no validation and holds no logic.
 */
using MvvmCross;
using Wellevia.ClientApp.Core.Security;


namespace Wellevia.ClientApp.Core.Models
{
    public class SignupInfo : ISignupInfo
    {
        public string FirstName
        {
            get;
            set;
        }

        public string LastName
        {
            get;
            set;
        }

        public string Email
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string CoverUrl
        {
            get;
            set;
        }

        public AuthenticationMode Mode
        {
            get;
            set;
        }
    }
}
