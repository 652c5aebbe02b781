/*
 * A loading spinner: when the view moves to a window, it builds a gradient running from opaque to
 * clear and masks it with a ring-shaped stroke. It then spins the gradient with a rotation
 * animation. The colour is dark grey under any appearance except dark aqua, where it is white. The
 * constructor makes the view layer-backed, which ViewWillMoveToWindow relies on when it writes to
 * Layer.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// An animation that spins around from opaque to clear to denote a loading state.
    /// </summary>
    public class SpinnerView : NSView
    {      
        public SpinnerView()
        {
            Init();
        }

        [Export("viewWillMoveToWindow:")]
        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            // When newWindow is null the current appearance decides; a null appearance has a null
            // name, which does not match dark aqua, so it gets grey 0.15.
            var (red, green, blue) = (newWindow?.Appearance ?? NSAppearance.CurrentAppearance)?.Name != NSAppearance.NameDarkAqua.ToString() ? (new nfloat(0.15), new nfloat(0.15), new nfloat(0.15)) : (new nfloat(1), new nfloat(1), new nfloat(1));
            // Same colour at alpha 1 and alpha 0, giving the fade from solid to clear.
            var colors = new CGColor[] { NSColor.FromRgb(red, green, blue).ColorWithAlphaComponent(1.0f).CGColor, new CGColor(red, green, blue, 0) };
            var strokeGradient = new CAGradientLayer();
            strokeGradient.Frame = Bounds;
            strokeGradient.Colors = colors;
            strokeGradient.Locations = new NSNumber[] { new NSNumber(0), new NSNumber(1) };
            // Horizontal gradient, solid at the left edge and clear at the right.
            strokeGradient.StartPoint = new CGPoint(0, 0.5);
            strokeGradient.EndPoint = new CGPoint(1, 0.5);


            //create a stroke
            var animationShapeLayer = new CAShapeLayer();
            var radius = Frame.Width / 2;
            // Only the mask's alpha counts, so red here just marks where the stroke is; the
            // visible colour comes from the gradient.
            animationShapeLayer.StrokeColor = NSColor.Red.CGColor;
            animationShapeLayer.FillColor = NSColor.Clear.CGColor;
            animationShapeLayer.LineWidth = SpinnerConstants.AnimationShapeLayerLineWidth;
            animationShapeLayer.LineCap = SpinnerConstants.AnimationShapeLayerLineCap;
            animationShapeLayer.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
            // The ellipse is centred in the frame, with a side length of
            // AnimationShapePathRadius.
            animationShapeLayer.Path = CGPath.EllipseFromRect(new CGRect((Frame.Width - SpinnerConstants.AnimationShapePathRadius) / 2, (Frame.Height - SpinnerConstants.AnimationShapePathRadius) / 2, SpinnerConstants.AnimationShapePathRadius, SpinnerConstants.AnimationShapePathRadius));

            // The stroke is drawn only up to this fraction of the path, leaving a gap in the ring.
            animationShapeLayer.StrokeEnd = SpinnerConstants.AnimationShapeLayerStrokeEnd;

            // rotation animation to give our layer infinite spin!
            var rotationAnimation = new CABasicAnimation();
            rotationAnimation.KeyPath = SpinnerConstants.RotationAnimationKeyPath;
            rotationAnimation.From = new NSNumber(0.0f);
            rotationAnimation.By = new NSNumber(1.0 * Math.PI / 180);
            // From 0 to 7π radians is three and a half turns.
            rotationAnimation.To = new NSNumber(7.0 * Math.PI);
            rotationAnimation.Speed = SpinnerConstants.RotationAnimationSpeed;
            rotationAnimation.Duration = SpinnerConstants.RotationAnimationDuration;
            rotationAnimation.RepeatCount = SpinnerConstants.RotationAnimationRepeatCount; // repeat spin

            var gradientGroup = new CAAnimationGroup();

            // configure the group
            gradientGroup.RepeatCount = 1;
            // The group lasts 7 × 1.1 = 7.7 seconds and plays once, on an ease curve that slows
            // into its end.
            gradientGroup.Duration = 7 * 1.1;
            gradientGroup.TimingFunction = CAMediaTimingFunction.FromControlPoints(0.4f, 0.0f, 0.2f, 1.0f);
            gradientGroup.Animations = new CAAnimation[] { rotationAnimation, };

            // add animation to layers
            gradientGroup.RemovedOnCompletion = false;
            // Adding under the same key replaces any animation already stored as rotation on this
            // gradient.
            strokeGradient.AddAnimation(gradientGroup, "rotation");

            // With the stroke as mask, only the ring shows the gradient, so one side of the ring
            // is solid and the other fades out as it spins.
            Layer.Mask = animationShapeLayer;
            Layer.AddSublayer(strokeGradient);
            // Half the width as corner radius makes a square view round.
            Layer.CornerRadius = radius;
        }

        private void Init()
        {
            // Must run before any layer work, because Layer is used in ViewWillMoveToWindow.
            WantsLayer = true;
        }
    }
}
