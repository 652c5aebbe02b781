/*
 * Builds the shared sign-up and login prompt: a cover image, a header and subtitle, an email
 * call-to-action, a paged row of login buttons and a navigation bar, mostly filled through
 * setter-only properties that write straight into nib outlets. AwakeFromNib runs Initialize, which
 * creates NavigationView, wires the page buttons and hides the paging controls, the "or" label and
 * the subscribed container. Assigning LoginButtonItems rebuilds the page controller and, through
 * the main thread, installs a scroll-wheel monitor. Skips, page-button presses and horizontal
 * scrolls are each reported through TrackUserLogin as a "user_login" analytics event with an
 * "action" parameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Analytics;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.TextViews;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    [Register("InterimAuthView")]
    public class InterimAuthView : CustomViewBase<InterimAuthView>
    {
        /// <summary>
        /// A new delegate is created on each LoginButtonItems assignment, and this field keeps the
        /// current one referenced for as long as this view.
        /// </summary>
        private LoginButtonsPageConrollerDelegate _pageConrollerDelegate;
        /// <summary>
        /// Kept so Initialize can load a path that was assigned before the nib woke; the setter
        /// also loads it at once.
        /// </summary>
        private string _coverImagePath;
        /// <summary>
        /// Read by FillPageControllerWithLoginButtonItems; while it is null that method leaves the
        /// page controller untouched.
        /// </summary>
        private IList<LoginButtonItem> _loginButtonItems;
        private bool _isImageHidden;

        [Outlet]
        private NSButton btnPageLeft { set; get; }
        [Outlet]
        private NSButton btnPageRight { set; get; }
        [Outlet]
        private NSImageView cover { set; get; }
        [Outlet]
        private NSTextField freeTrailStartsLabel { set; get; }
        [Outlet]
        private NSTextField headerLabel { set; get; }
        [Outlet]
        private NSView imageGap { set; get; }
        [Outlet]
        private WelleviaTextField lblOr { set; get; }
        [Outlet]
        private NSTextField lblRestore { set; get; }
        [Outlet]
        private WelleviaTextField lblSignupEmail { set; get; }
        [Outlet]
        private NSTextField lblSubtitle { set; get; }
        [Outlet]
        private NSView navigationView { set; get; }
        [Outlet]
        private NSPageController pageController { set; get; }
        [Outlet]
        private ViewWithCommand restore { set; get; }
        [Outlet]
        private NSScrollView scrollCTA { set; get; }

        /// <summary>
        /// Token of the scroll-wheel monitor; once ObserveUserScrollingEvent has set it, a second
        /// monitor is never added.
        /// </summary>
        private NSObject _scrollMonitor;
        [Outlet]
        private NSView subscribedContainerView { set; get; }
        [Outlet]
        private CustomAreaClickableTextField txtFldLogin { set; get; }
        [Outlet]
        private ViewWithCommand viewCommandSignupEmail { set; get; }
        private void ReleaseDesignerOutlets()
        {
        }
        
        public InterimAuthView(CGRect frameRect) : base(frameRect)
        {
        }

        public InterimAuthView()
        {
        }

        public InterimAuthView(NSCoder coder) : base(coder)
        {
        }

        protected internal InterimAuthView(IntPtr handle) : base(handle)
        {
        }

        protected InterimAuthView(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// Created in Initialize with a back command that reports a skip; the setter is private, so
        /// callers configure it through its own properties.
        /// </summary>
        public OnboardingNavigationView NavigationView { get; private set; }

        public IList<LoginButtonItem> LoginButtonItems
        {
            // Each assignment rebuilds the page controller; null is stored but leaves the page
            // controller as it was.
            set
            {
                _loginButtonItems = value;

                FillPageControllerWithLoginButtonItems();
            }
        }
        
        public bool IsChinaCulture
        {
            set
            {
                // Because Hidden receives !hideCTA, which equals the value, true hides the email
                // call-to-action, its label and the "or" label, and false shows all three.
                var hideCTA = !value;

                // The call-to-action's container: the view controller whose view it is, else itself.
                ((viewCommandSignupEmail.NextResponder as MvvmCross.Platforms.Mac.Views.MvxViewController)?.View ?? viewCommandSignupEmail).Hidden =
                    lblSignupEmail.Hidden = lblOr.Hidden = !hideCTA;
            }
        }
        
        public string EmailButtonLabel
        {
            set => lblSignupEmail.StringValue = value;
        }
        
        public string OrLabel
        {
            set => lblOr.StringValue = value;
        }
        
        public ICommand EmailCommand
        {
            set => viewCommandSignupEmail.Command = value;
        }
        
        public ICommand RestoreCommand
        {
            set => restore.Command = value;
        }
        
        public bool RestoreHidden
        {
            set => restore.Hidden = value;
        }
        
        public string HeaderLabelText
        {
            set => headerLabel.StringValue = value;
        }
        
        public string HeaderSubtitleText
        {
            set => lblSubtitle.StringValue = value;
        }
        
        public IEnumerable<LinkTextModel> AlreadyHaveAccountSource
        {
            set => txtFldLogin.Source = value;
        }
        
        public string CoverImagePath
        {
            set
            {
                _coverImagePath = value;
                // Null or empty leaves the current cover image in place.
                if (!string.IsNullOrEmpty(_coverImagePath))
                {
                    cover.Image = NSImage.ImageNamed(System.IO.Path.GetFileNameWithoutExtension(_coverImagePath));
                }
            }
        }
        
        public bool IsSubscriptionContainerHidden
        {
            set
            {
                // Works inversely: true shows lblSubtitle and false hides it.
                lblSubtitle.Hidden = !value;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            Initialize();
        }
        
        private void Initialize()
        {
            NavigationView = new OnboardingNavigationView();
            NavigationView.ShowBack = true;
            // One command serves both the navigation back button and the restore view, so either
            // reports "skipped"; a later RestoreCommand assignment replaces only the restore one.
            NavigationView.BackCommand = restore.Command = new MvxCommand(() =>
            {
                TrackUserLogin(new Dictionary<string, string>()
                {
                    {"action", "skipped"}
                });
            });
            
            // The cover is loaded here and when CoverImagePath is set, with the extension removed,
            // so "cover.png" is looked up as "cover".
            if (!string.IsNullOrEmpty(_coverImagePath))
            {
                cover.Image = NSImage.ImageNamed(System.IO.Path.GetFileNameWithoutExtension(_coverImagePath));
            }
            
            // Each page button reports its swipe first, then moves the page controller one page
            // back or forward.
            btnPageLeft.Activated += (sender, e) =>
            {
                TrackUserLogin(new Dictionary<string, string>
                {
                    { "action", "swipe_left" },
                });
                pageController.NavigateBack();
            };
            btnPageRight.Activated += (sender, e) =>
            {
                TrackUserLogin(new Dictionary<string, string>
                {
                    { "action", "swipe_right" },
                });
                pageController.NavigateForward();
            };
            lblSubtitle.Hidden = false;

            // Start state: the subtitle is shown, while the "or" label, the paging controls, the
            // button scroll view and the subscribed container stay hidden until later setters
            // change some of them.
            lblOr.Hidden =
                btnPageLeft.Hidden =
                    btnPageRight.Hidden =
                        pageController.View.Hidden =
                            scrollCTA.Hidden =
                                subscribedContainerView.Hidden = true;
        }
        
        private void FillPageControllerWithLoginButtonItems()
        {
            if (_loginButtonItems == null)
                return;

            // The page objects are only index strings, so three items give "0", "1" and "2"; the
            // items themselves reach the page controller through the delegate.
            var itemArray = new NSObject[_loginButtonItems.Count];
            for (var i = 0; i< _loginButtonItems.Count; i++)
            {
                itemArray[i] = new NSString(i.ToString());
            }

            _pageConrollerDelegate = new LoginButtonsPageConrollerDelegate(btnPageLeft, btnPageRight);
            _pageConrollerDelegate.LoginButtonItems = _loginButtonItems;
            // The delegate is installed before ArrangedObjects is assigned, and an empty list
            // hides the page controller's view.
            pageController.Delegate = _pageConrollerDelegate;
            pageController.View.Hidden = _loginButtonItems.Count == 0;

            // Queues the monitor install on the main thread without waiting for it to run.
            PerformSelectorOnMainThread(new ObjCRuntime.Selector("ObserveUserScrollingEvent"), null, false);

            pageController.ArrangedObjects = itemArray;
        }

        /// <summary>
        /// Reports a horizontal swipe over the login buttons as the page buttons report theirs; the
        /// monitor is added once.
        /// </summary>
        [Export("ObserveUserScrollingEvent")]
        private void ObserveUserScrollingEvent()
        {
            // A local monitor sees scroll-wheel events for the app's windows, not only this view,
            // and each event is returned unchanged so scrolling still reaches its target.
            _scrollMonitor ??= NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.ScrollWheel, theEvent =>
            {
                // Purely vertical scrolls (delta 0) and scrolls while the page view is hidden are
                // ignored; a positive delta such as 4.5 is reported as swipe_left.
                if (theEvent.ScrollingDeltaX != 0 && !pageController.View.Hidden)
                {
                    TrackUserLogin(new Dictionary<string, string>
                    {
                        { "action", theEvent.ScrollingDeltaX > 0 ? "swipe_left" : "swipe_right" },
                    });
                }
                return theEvent;
            });
        }

        /// <summary>
        /// Reports a step of the sign-in prompt (skip, swipes) to analytics as a "user_login" event.
        /// </summary>
        private static void TrackUserLogin(IDictionary<string, string> parameters)
        {
            // Resolves the analytics service from the container on every call.
            Mvx.IoCProvider.Resolve<IAnalyticsService>().Track(new AnalyticsEvent(0, "user_login") { AdditionalParameters = parameters });
        }

        public void SetImageVisibility()
        {
        }

        private void HideImageIfNeeded()
        {
        }

        private void UnhideImageIfNeeded()
        {
        }
    }
}
