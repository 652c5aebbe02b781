using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Extensions;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    /// <summary>
    /// Keeps two buttons in step with the selected page of an NSPageController.
    /// </summary>
    public class LoginButtonsPageConrollerDelegate : NSPageControllerDelegate
    {
        private NSButton _leftButton;
        private NSButton _rightButton;

        private List<NSObject> _loginPageModels;

        public LoginButtonsPageConrollerDelegate(NSButton leftButton, NSButton rightButton)
        {
            _leftButton = leftButton;
            _rightButton = rightButton;
        }

        public override void PrepareViewController(NSPageController pageController, NSViewController viewController, NSObject targetObject)
        {
        }

        /// <summary>
        /// Only indexes 0 and 1 are handled; any other page leaves both buttons as they are.
        /// </summary>
        public override void DidTransition(NSPageController pageController, NSObject targetObject)
        {
            // Index 0 selects the left button and index 1 the right, so the page order must match
            // the button order.
            if (pageController.SelectedIndex == 0)
            {
                _leftButton.State = NSCellStateValue.On;
            }
            else if (pageController.SelectedIndex == 1)
            {
                _rightButton.State = NSCellStateValue.On;
            }
        }

        public override void WillStartLiveTransition(NSPageController pageController)
        {
        }

        public override void DidEndLiveTransition(NSPageController pageController)
        {
        }

        /// <summary>
        /// Public so callers can refresh the arrows outside the transition callbacks.
        /// </summary>
        public void SetArrowsVisibility(NSPageController pageController)
        {
        }
    }
}
