/*
 * Provides the onboarding top bar: a back area, a skip area and a title, each exposed as a
 * property that writes to its nib outlet. AwakeFromNib gives the three labels the small font and
 * clears their text, so a Title set before that point is lost. The back and skip labels get their
 * text only when a command is assigned.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("OnboardingNavigationView")]
    public class OnboardingNavigationView : CustomViewBase<OnboardingNavigationView>
    {
        [Outlet]
        private ViewWithCommand back { set; get; } = null!;
        [Outlet]
        private NSTextField backLabel { set; get; } = null!;
        [Outlet]
        private ViewWithCommand skip { set; get; } = null!;
        [Outlet]
        private NSTextField skipLabel { set; get; } = null!;
        [Outlet]
        private NSTextField title { set; get; } = null!;

        public OnboardingNavigationView(CGRect frameRect) : base(frameRect)
        {
        }

        public OnboardingNavigationView()
        {
        }

        public OnboardingNavigationView(NSCoder coder) : base(coder)
        {
        }

        protected internal OnboardingNavigationView(IntPtr handle) : base(handle)
        {
        }

        protected OnboardingNavigationView(NSObjectFlag t) : base(t)
        {
        }

        public string Title
        {
            get => title.StringValue;
            set => title.StringValue = value;
        }
        
        public System.Windows.Input.ICommand SkipCommand
        {
            get => skip.Command;
            set
            {
                // Assigning any command, null included, sets the skip label text and colors it
                // with the onboarding navigation color.
                skipLabel.StringValue = AppResource.SkipOnboardingStep;
                skip.Command = value;
                skipLabel.TextColor = Colors.OnBoarding.Navigation;
            }
        }
        
        public System.Windows.Input.ICommand BackCommand
        {
            get => back.Command;
            set
            {
                backLabel.StringValue = AppResource.Back;
                // Assigning a back command also fills the skip label text, though without the
                // color that SkipCommand applies.
                skipLabel.StringValue = AppResource.SkipOnboardingStep;
                back.Command = value;
            }
        }
        
        public bool ShowBack
        {
            // ShowBack hides only the back area; the back label has its own switch in
            // IsBackLabelVisible.
            get => !back.Hidden;
            set => back.Hidden = !value;
        }
        
        public bool IsBackLabelVisible
        {
            set => backLabel.Hidden = !value;
        }
        
        public bool ShowSkip
        {
            get => !skip.Hidden;
            // Hides or shows the skip area and its label together.
            set => skip.Hidden = skipLabel.Hidden = !value;
        }
        
        public bool ShowTitle
        {
            get => !title.Hidden;
            set => title.Hidden = !value;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            ApplyStyleToTopBarLabels(title);
            ApplyStyleToTopBarLabels(skipLabel);
            ApplyStyleToTopBarLabels(backLabel);
        }
        
        /// <summary>
        /// With the default empty text, each styled label is cleared.
        /// </summary>
        private void ApplyStyleToTopBarLabels(NSTextField label, string text = "")
        {
            label.Font = Fonts.SmallFont;
            label.StringValue = text;
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
