/*
 * The icons a notification can show: a tick or a heart.
 */
namespace Wellevia.ClientApp.Core.Utils
{
    public enum NotifyIcon
    {
        Tick,
        Heart
    }
}
