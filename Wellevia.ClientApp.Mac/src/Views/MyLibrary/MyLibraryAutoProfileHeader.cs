/*
 * Sets up a layer-backed header once the view is placed in a window. Each of its four labels gets
 * a vignette content filter at zero radius and zero intensity, plus localized text. The title's
 * layer then plays a two-second animation on that filter's inputRadius. Callers can replace the
 * two command views, which are designer outlets, through set-only properties.
 * ReleaseDesignerOutlets disposes and clears every outlet.
 */
using AppKit;
using CoreAnimation;
using CoreGraphics;
using CoreImage;
using Foundation;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;


namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name so the interface file
    /// can create it. The class passes itself as CustomViewBase's type argument.
    /// </summary>
    [Register("MyLibraryAutoProfileHeader")]
    public class MyLibraryAutoProfileHeader : CustomViewBase<MyLibraryAutoProfileHeader>
    {
        #region Private Method
        /// <summary>
        /// Every label gets the same four steps: layer backing, a new vignette filter, zeroed
        /// filter inputs and a localized string. Only the title is animated afterwards.
        /// </summary>
        private void Initialize()
        {
            // Layer backing gives the label a layer, and the title's layer is the one that
            // receives the animation group below.
            this.lblTitle.WantsLayer = true;
            this.lblTitle.CIContentFilter = new CIVignette();
            // These zero inputs are the filter's resting state, so when the title's animation
            // group ends its radius shows 0 again.
            this.lblTitle.CIContentFilter["inputRadius"] = new NSNumber(0f);
            this.lblTitle.CIContentFilter["inputIntensity"] = new NSNumber(0f);
            this.lblTitle.StringValue = Localization.Default.GetText("MyLibraryAutoProfileTitle");
            
            this.lblDescription.WantsLayer = true;
            this.lblDescription.CIContentFilter = new CIVignette();
            this.lblDescription.CIContentFilter["inputRadius"] = new NSNumber(0f);
            this.lblDescription.CIContentFilter["inputIntensity"] = new NSNumber(0f);
            this.lblDescription.StringValue = Localization.Default.GetText("MyLibraryAutoProfileDescription");
            
            this.lblSignUp.WantsLayer = true;
            this.lblSignUp.CIContentFilter = new CIVignette();
            this.lblSignUp.CIContentFilter["inputRadius"] = new NSNumber(0f);
            this.lblSignUp.CIContentFilter["inputIntensity"] = new NSNumber(0f);
            this.lblSignUp.StringValue = Localization.Default.GetText("MyLibraryAutoProfileBtnSignUp");
            
            this.lblAlreadyHaveAnAccount.WantsLayer = true;
            this.lblAlreadyHaveAnAccount.CIContentFilter = new CIVignette();
            this.lblAlreadyHaveAnAccount.CIContentFilter["inputRadius"] = new NSNumber(0f);
            this.lblAlreadyHaveAnAccount.CIContentFilter["inputIntensity"] = new NSNumber(0f);
            this.lblAlreadyHaveAnAccount.StringValue = Localization.Default.GetText("MyLibraryAutoProfileBtnAlreadyHasAccount");
            
            // The transaction commits the animation group as one batch.
            CATransaction.Begin();
            // Whats the entire animation group
            var blurTextGroup = new CAAnimationGroup();

            // Actual blur radius beging animating from 60 to 10
            var blur_blurRadius = new NSString("filters.CIVignette.inputRadius");

            // Trace of the two-second group: from 0 to 0.1 s the radius runs from 60 to 10, it
            // holds at 10 until 0.3 s, it runs from 10 to 0 until 1.5 s, and it holds at 0 until
            // the group ends at 2 s.
            var blur_blurRadiusAnimation = CABasicAnimation.FromKeyPath(blur_blurRadius);
            blur_blurRadiusAnimation.SetFrom(NSNumber.FromFloat(60f));
            blur_blurRadiusAnimation.SetTo(NSNumber.FromFloat(10f));
            // duration puts snap like effect
            blur_blurRadiusAnimation.Duration = 0.1f;

            // After Reaching blur radius to 10; start removing blur radius to 0
            var blur_blurAnimationEnd = new NSString("filters.CIVignette.inputRadius");
            var blur_blurRadiusTransition = CABasicAnimation.FromKeyPath(blur_blurAnimationEnd);
            // Inside a group, BeginTime counts from the group's start, so this step begins 0.3 s
            // after the first one starts.
            blur_blurRadiusTransition.BeginTime = 0.3;
            blur_blurRadiusTransition.SetFrom(NSNumber.FromFloat(10f));
            blur_blurRadiusTransition.SetTo(NSNumber.FromFloat(0f));
            blur_blurRadiusTransition.Duration = 1.2;
            // Forwards fill keeps each animation's end value while the group still runs. Without
            // it the radius would drop to the model value 0 in the gap from 0.1 to 0.3 s and again
            // after 1.5 s.
            blur_blurRadiusAnimation.FillMode = CAFillMode.Forwards;
            blur_blurRadiusTransition.FillMode = CAFillMode.Forwards;

            // add blur animations in main animation group
            blurTextGroup.Animations = new CAAnimation[] { blur_blurRadiusAnimation, blur_blurRadiusTransition };
            // The group's 2 s outlasts both children, since the last one ends at 1.5 s; anything
            // past 2 s would be cut off.
            blurTextGroup.Duration = 2;
            // With a null key, each call adds another animation instead of replacing an earlier
            // one on the same layer.
            this.lblTitle.Layer.AddAnimation(blurTextGroup, null);
            CATransaction.Commit();
        }
        #endregion Private Method

        #region Public Access
        /// <summary>
        /// Set-only: assigning replaces the outlet that was loaded from the interface file.
        /// </summary>
        public ViewWithCommand ViewCommandSignUp { set => this.viewCommandSignUp = value; }
        public ViewWithCommand ViewCommandAlreadyHaveAnAccount { set => this.viewCommandAlreadyHaveAnAccount = value; }
        #endregion Public Access

        #region OverridenMethod
        public override void ViewDidMoveToWindow()
        {
            base.ViewDidMoveToWindow();
            // Initialize runs on every move to a window, so each time the filters and texts are
            // rebuilt and the title animation plays again.
            Initialize();

        }
        #endregion OverridenMethod

        #region IBOutlets

        [Outlet]
        private WelleviaTextField lblAlreadyHaveAnAccount { get; set; }

        [Outlet]
        private WelleviaTextField lblDescription { get; set; }

        [Outlet]
        private WelleviaTextField lblSignUp { get; set; }

        [Outlet]
        private WelleviaTextField lblTitle { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandAlreadyHaveAnAccount { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandSignUp { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null. The null checks skip outlets that
        /// are not connected, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (lblAlreadyHaveAnAccount != null)
            {
                lblAlreadyHaveAnAccount.Dispose();
                lblAlreadyHaveAnAccount = null;
            }

            if (lblDescription != null)
            {
                lblDescription.Dispose();
                lblDescription = null;
            }

            if (lblSignUp != null)
            {
                lblSignUp.Dispose();
                lblSignUp = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (viewCommandAlreadyHaveAnAccount != null)
            {
                viewCommandAlreadyHaveAnAccount.Dispose();
                viewCommandAlreadyHaveAnAccount = null;
            }

            if (viewCommandSignUp != null)
            {
                viewCommandSignUp.Dispose();
                viewCommandSignUp = null;
            }
        }

        #endregion IBOutlets
    }
}
