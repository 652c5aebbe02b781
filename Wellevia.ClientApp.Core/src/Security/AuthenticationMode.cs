/*
 * Sign-in methods: custom credentials, social providers, OpenAthens or a purchase receipt.
 */
namespace Wellevia.ClientApp.Core.Security
{
    public enum AuthenticationMode
    {
        Custom,
        Google,
        Facebook,
        WeChat,
        Weibo,
        Apple,
        OpenAthens,
        Receipt
    }
}
