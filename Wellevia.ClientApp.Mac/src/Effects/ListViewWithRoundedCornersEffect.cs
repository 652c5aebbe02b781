using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: ExportEffect(typeof(Wellevia.ClientApp.Mac.Effects.ListViewWithRoundedCornersEffect), "ListViewWithRoundedCornersEffect")]
namespace Wellevia.ClientApp.Mac.Effects
{
    /// <summary>
    /// Exported under the assembly's "Wellevia" group. Attaching and detaching do nothing on macOS.
    /// </summary>
    public class ListViewWithRoundedCornersEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
        }

        protected override void OnDetached()
        {
        }
    }
}
