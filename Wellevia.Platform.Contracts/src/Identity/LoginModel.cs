/*
 * Carries an email and a password as one login input.
 */
namespace Wellevia.Platform.Contracts.Identity
{
    public class LoginModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
