/*
 * Rounds the corners of a Forms view's native NSView on macOS and reshapes any shadow layer beside
 * it to match. OnAttached reads the chosen corners from the RoundedCorners attached properties,
 * keeps the native view and calls AdjustRadius. OnElementPropertyChanged repeats that whenever a
 * corner flag or the radius changes. AdjustRadius puts one radius on the view's own layer. Each
 * sibling layer named ShadowLayer instead gets a path that rounds only the chosen corners.
 */
using System;
using System.ComponentModel;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Wellevia.ClientApp.Mac.Renderers;
using Wellevia.ClientApp.ScoreViewer.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Wellevia.ClientApp.Mac.Effects
{
    public class RoundedCorner : PlatformEffect
    {
        /// <summary>
        /// Set only when OnAttached gets past its guard. While it is null the effect is inactive
        /// and property changes are ignored.
        /// </summary>
        NSView _view;
        int _cornerRadiusAmmount;
        /// <summary>
        /// Corner flags cached from the element. They are re-read before each AdjustRadius call
        /// that follows a property change.
        /// </summary>
        ViewCorners _corners;

        protected override void OnAttached()
        {
            // The effect does nothing when there is no native control or the element is not a
            // Forms View. In that case _view stays null and any later property change is
            // ignored.
            if (Control == null || !(Element is View view))
            {
                return;
            }
            
            _corners = RoundedCorners.GetCorners(Element);

            _view = (NSView)Control;

            AdjustRadius();
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(args);
            if (_view == null)
            {
                return;
            }
            // Only these five attached properties matter, and any other property change leaves the
            // layers untouched. A change to any one of them re-reads both the flags and the
            // radius.
            if (args.PropertyName == RoundedCorners.TopLeftProperty.PropertyName
                || args.PropertyName == RoundedCorners.TopRightProperty.PropertyName
                || args.PropertyName == RoundedCorners.BottomRightProperty.PropertyName
                || args.PropertyName == RoundedCorners.BottomLeftProperty.PropertyName
                || args.PropertyName == RoundedCorners.CornerRadiusProperty.PropertyName)
            {
                _corners = RoundedCorners.GetCorners(Element);
                AdjustRadius();
            }
        }

        protected override void OnDetached()
        {
        }

        void AdjustRadius()
        {
            // Rounds to the nearest whole number, with midpoints going to the even neighbour: 2.5
            // becomes 2, 3.5 becomes 4 and 7.6 becomes 8.
            _cornerRadiusAmmount = (int)Math.Round(RoundedCorners.GetCornerRadius(Element));
            _view.Layer.CornerRadius = _cornerRadiusAmmount;

            // A corner whose flag is set gets the full radius and the others get 0, leaving them
            // square. Example: radius 8 with TopLeft|BottomRight gives topLeft 8, topRight 0,
            // bottomLeft 0 and bottomRight 8.
            var topLeftRadius = _corners.HasFlag(ViewCorners.TopLeft) ? _cornerRadiusAmmount : 0;
            var topRightRadius = _corners.HasFlag(ViewCorners.TopRight) ? _cornerRadiusAmmount : 0;
            var bottomLeftRadius = _corners.HasFlag(ViewCorners.BottomLeft) ? _cornerRadiusAmmount : 0;
            var bottomRightRadius = _corners.HasFlag(ViewCorners.BottomRight) ? _cornerRadiusAmmount : 0;

            // The search runs over every sublayer of the view layer's parent, so the view layer
            // itself is included. A layer named ShadowLayer must be a CAShapeLayer, or the cast
            // below throws.
            foreach (var layer in _view.Layer.Superlayer.Sublayers)
            {
                if (layer.Name == "ShadowLayer")
                {
                    // The outline is built from the shadow layer's own bounds, while the radii
                    // come from the element.
                    var rect = layer.Bounds;
                    var layerPath = new CGPath();
                    // Starts on the MinY edge, which the variables treat as the top, just past the
                    // top-left rounding. Each AddArcToPoint rounds one corner with that corner's
                    // radius, and CloseSubpath joins the outline back to the start.
                    layerPath.MoveToPoint(rect.GetMinX() + topLeftRadius, rect.GetMinY());
                    layerPath.AddLineToPoint(rect.GetMaxX() - topRightRadius, rect.GetMinY());
                    layerPath.AddArcToPoint(rect.GetMaxX(), rect.GetMinY(), rect.GetMaxX(), rect.GetMinY() + topRightRadius, topRightRadius);
                    layerPath.AddLineToPoint(rect.GetMaxX(), rect.GetMaxY() - bottomRightRadius);
                    layerPath.AddArcToPoint(rect.GetMaxX(), rect.GetMaxY(), rect.GetMaxX() - bottomRightRadius, rect.GetMaxY(), bottomRightRadius);
                    layerPath.AddLineToPoint(rect.GetMinX() + bottomLeftRadius, rect.GetMaxY());
                    layerPath.AddArcToPoint(rect.GetMinX(), rect.GetMaxY(), rect.GetMinX(), rect.GetMaxY() - bottomLeftRadius, bottomLeftRadius);
                    layerPath.AddLineToPoint(rect.GetMinX(), rect.GetMinY() + topLeftRadius);
                    layerPath.AddArcToPoint(rect.GetMinX(), rect.GetMinY(), rect.GetMinX() + topLeftRadius, rect.GetMinY(), topLeftRadius);
                    layerPath.CloseSubpath();
                    ((CAShapeLayer)layer).Path = layerPath;
                }
            }
        }
    }
}
