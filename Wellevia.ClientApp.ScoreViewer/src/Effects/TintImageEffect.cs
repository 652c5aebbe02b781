/*
 * Lets a tint colour be set on an Image as an attached property: each change of the property
 * replaces the image's platform tint effect with a new one built for the new colour. Elements that
 * are not Images are ignored.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Effects {
    public static class TintImageEffect {
        /// <summary>
        /// The default is default(Color), and Xamarin.Forms calls propertyChanged only when the
        /// stored value actually changes, so setting the same colour twice attaches nothing new.
        /// </summary>
        public static readonly BindableProperty TintColorProperty = BindableProperty.CreateAttached("TintColor",
            typeof(Color), typeof(TintImageEffect), default(Color),
            propertyChanged: OnTintColorPropertyPropertyChanged);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetTintColor(BindableObject element, Color value) {
            element.SetValue(TintColorProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnTintColorPropertyPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            var image = bindable as Image;
            if (image == null)
                return;

            AttachEffect(image, (Color)newValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AttachEffect(Image element, Color color) {
            // The matching effects are copied first, so removing them does not disturb the query.
            var images = element.Effects.Where(effect => effect is PlatformTintImageEffect).ToList();
            foreach (var effect in images) {
                element.Effects.Remove(effect);
            }

            for (int i = element.Effects.Count - 1; i >= 0; i--) {
                if(element.Effects.ElementAt(i) is PlatformTintImageEffect) {
                    element.Effects.RemoveAt(i);
                }
            }

            // After the removals above, the image carries exactly one PlatformTintImageEffect, the
            // one for the latest colour.
            element.Effects.Add(new PlatformTintImageEffect(color));
        }
    }
}
