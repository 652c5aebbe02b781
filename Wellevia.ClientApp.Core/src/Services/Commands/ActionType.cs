/*
 * Kinds of account and subscription actions; Finish is zero, so an uninitialised ActionType reads
 * as Finish.
 */
namespace Wellevia.ClientApp.Core.Services.Commands
{
    public enum ActionType
    {
        Finish = 0,
        Login = 1,
        GoogleLogin = 2,
        FacebookLogin = 3,
        Signup = 4,
        SignupFreeTrial = 5,
        EmailSignup = 6,
        GoogleSignup = 7,
        FacebookSignup = 8,
        ForgotPassword = 9,
        Subscribe = 10,
        LoginAndRestoreSubscription = 11
    }
}
