/*
 * Carries a first name, last name, email, password and a request token together as one unit.
 */
namespace Wellevia.Platform.Contracts.Identity
{
    public class RegisterModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string RequestToken { get; set; }
    }
}
