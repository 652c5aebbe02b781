/*
 * Adds writing to the settings reader: Modify starts a fluent chain of changes that Apply ends.
 */
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Core.Services.Settings
{
    public interface IUISettingsModifierService : IUISettingsAccessorService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        IUISettingsFluentModifier Modify();
    }
}
