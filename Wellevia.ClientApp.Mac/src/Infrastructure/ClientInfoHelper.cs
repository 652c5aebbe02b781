/*
 * Static helper class for client information; it declares no members.
 */
using AppKit;
using WebKit;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public static class ClientInfoHelper
    {
    }
}
