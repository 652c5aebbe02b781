/*
 * Supplies the two icon identifiers for notification popups, a tick and a heart, as strings.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Infrastructure
{
    public interface INotifyPopupIconProvider
    {
        string TickIcon { [MethodImpl(MethodImplOptions.NoInlining)]get; }
        string HeartIcon { [MethodImpl(MethodImplOptions.NoInlining)]get; }
    }
}
