/*
 * Attaching and detaching this effect leaves the native view unchanged.
 */
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Effects
{
    public class TintImage : PlatformEffect
    {
        protected override void OnAttached()
        {
        }

        protected override void OnDetached()
        {
        }
    }
}
