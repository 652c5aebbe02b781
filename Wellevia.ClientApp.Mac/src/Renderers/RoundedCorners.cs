/*
 * Defines attached bindable properties that let a Xamarin.Forms element mark which of its four
 * corners to round and with what radius, for the RoundedCorner effect to read. Each corner flag
 * defaults to false and the radius to 0. Each property has the static Get and Set pair that XAML
 * needs to set it as an attached property.
 */
using Wellevia.ClientApp.ScoreViewer.Effects;
using Xamarin.Forms;

namespace Wellevia.ClientApp.Mac.Renderers
{
    /// <summary>
    /// Attached properties read by the RoundedCorner effect: which corners are rounded and by how much.
    /// </summary>
    public static class RoundedCorners
    {
        /// <summary>
        /// XAML finds each attached property through a field named after it plus "Property" and
        /// through its static Get and Set methods, so these names must stay in step.
        /// </summary>
        public static readonly BindableProperty TopLeftProperty =
            BindableProperty.CreateAttached("TopLeft", typeof(bool), typeof(RoundedCorners), false);

        public static readonly BindableProperty TopRightProperty =
            BindableProperty.CreateAttached("TopRight", typeof(bool), typeof(RoundedCorners), false);

        public static readonly BindableProperty BottomLeftProperty =
            BindableProperty.CreateAttached("BottomLeft", typeof(bool), typeof(RoundedCorners), false);

        public static readonly BindableProperty BottomRightProperty =
            BindableProperty.CreateAttached("BottomRight", typeof(bool), typeof(RoundedCorners), false);

        /// <summary>
        /// The default is written 0d rather than 0 because the default value must match the
        /// declared double type; an int default would be rejected.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(double), typeof(RoundedCorners), 0d);

        /// <summary>
        /// An element that never set a corner reads the default, false.
        /// </summary>
        public static bool GetTopLeft(BindableObject view) => (bool)view.GetValue(TopLeftProperty);
        public static void SetTopLeft(BindableObject view, bool value) => view.SetValue(TopLeftProperty, value);

        public static bool GetTopRight(BindableObject view) => (bool)view.GetValue(TopRightProperty);
        public static void SetTopRight(BindableObject view, bool value) => view.SetValue(TopRightProperty, value);

        public static bool GetBottomLeft(BindableObject view) => (bool)view.GetValue(BottomLeftProperty);
        public static void SetBottomLeft(BindableObject view, bool value) => view.SetValue(BottomLeftProperty, value);

        public static bool GetBottomRight(BindableObject view) => (bool)view.GetValue(BottomRightProperty);
        public static void SetBottomRight(BindableObject view, bool value) => view.SetValue(BottomRightProperty, value);

        public static double GetCornerRadius(BindableObject view) => (double)view.GetValue(CornerRadiusProperty);
        public static void SetCornerRadius(BindableObject view, double value) => view.SetValue(CornerRadiusProperty, value);

        /// <summary>
        /// The corners switched on for the element, as flags.
        /// </summary>
        public static ViewCorners GetCorners(BindableObject view)
        {
            var corners = ViewCorners.All;
            if (GetTopLeft(view)) corners |= ViewCorners.TopLeft;
            if (GetTopRight(view)) corners |= ViewCorners.TopRight;
            if (GetBottomLeft(view)) corners |= ViewCorners.BottomLeft;
            if (GetBottomRight(view)) corners |= ViewCorners.BottomRight;
            return corners;
        }
    }
}
