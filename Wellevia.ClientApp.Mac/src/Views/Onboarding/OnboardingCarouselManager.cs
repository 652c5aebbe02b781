/*
 * Runs an onboarding carousel as the delegate of an NSPageController, keeping the index of the
 * carousel item shown and reporting that index to subscribers. The Export attributes bind the
 * Objective-C delegate selectors to the C# methods, so AppKit calls them by selector name during
 * page transitions. Fields hold the page controller, a page indicator control, a timer and a
 * string-keyed cache of view controllers.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Mac.Macros;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using System;
using System.Collections.Generic;
using System.Timers;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Derives from NSObject so an instance can be handed to AppKit as an Objective-C delegate
    /// object.
    /// </summary>
    public class OnboardingCarouselManager : NSObject, INSPageControllerDelegate
    {
        [M(Log = LoggingFlags.General)] private int _currentItemIndex;
        [M(Log = LoggingFlags.General)] private bool _isImageVisible;
        /// <summary>
        /// A public delegate field rather than an event, so any holder can invoke or replace it; it
        /// receives the newly selected index.
        /// </summary>
        [M(Log = LoggingFlags.General)] public EventHandler<int> OnPageSelected;
        private Wellevia.ClientApp.Mac.Views.CustomControls.PageControl _pageControl;
        private NSTimer _timer;
        private NSPageController _pageController;
        private IDictionary<string, NSViewController> _pageControllerCache;

        #region ctor

        [M(Log = LoggingFlags.General)]
        public OnboardingCarouselManager(NSPageController pageController, NSView pageIndicatorPlaceholder)
        {
        }

        #endregion ctor

        public IList<OnboardingCarouselItem> OnboardingCarouselItems {
            set
            {
            }
        }

        /// <summary>
        /// The carousel item shown; setting it reports the page through OnPageSelected.
        /// </summary>
        public int SelectedIndex
        {
            get => _currentItemIndex;
            // Raises OnPageSelected on every assignment, even when the index is unchanged: setting
            // 2 stores 2 in _currentItemIndex, then calls OnPageSelected(this, 2). With no
            // subscriber the null-conditional call is skipped, but the index is still stored.
            set
            {
                _currentItemIndex = value;
                OnPageSelected?.Invoke(this, value);
            }
        }

        /// <summary>
        /// Run with the index of a carousel item that is tapped.
        /// </summary>
        public System.Windows.Input.ICommand SelectItemTapCommand { get; set; }
        #region Helpers

        [M(Log = LoggingFlags.General)]
        public void CreateTimer()
        {
        }

        [M(Log = LoggingFlags.General)]
        public void SetImagesVisibility(bool isVisible)
        {
        }

        #endregion Helpers

        #region INSPageControllerDelegate

        /// <summary>
        /// Each Export string must match its NSPageControllerDelegate selector exactly, or AppKit
        /// will not find the method.
        /// </summary>
        [Export("pageController:prepareViewController:withObject:")]
        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public void PrepareViewController(NSPageController pageController, NSViewController viewController,
            NSObject targetObject)
        {
        }

        [Export("pageControllerWillStartLiveTransition:")]
        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public void WillStartLiveTransition(NSPageController pageController)
        {
        }

        [Export("pageControllerDidEndLiveTransition:")]
        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public void DidEndLiveTransition(NSPageController pageController)
        {
        }

        [Export("pageController:didTransitionToObject:")]
        [M(Log = LoggingFlags.General | LoggingFlags.MacOs)]
        public void DidTransition(NSPageController pageController, NSObject targetObject)
        {
        }

        #endregion INSPageControllerDelegate

        #region Private Methods

        [M(Log = LoggingFlags.General)]
        private void CreatePageIndicatorView(NSView pageControlPlaceholder)
        {
        }

        [M(Log = LoggingFlags.General)]
        private void OnTimerElapsed(NSTimer sender)
        {
        }

        [M(Log = LoggingFlags.General)]
        private void InvalidateSelectedDot()
        {
        }

        #endregion Private Methods

        /// <summary>
        /// Lets a managed value of any type travel where AppKit expects an NSObject, such as the
        /// targetObject passed to the delegate methods.
        /// </summary>
        private class BoxObject<T> : NSObject
        {
            public T CSObject { set; get; }
        }
    }
}
