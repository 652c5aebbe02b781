/*
 * An NSPageController delegate that shows one login button per page and keeps two arrow buttons in
 * step with the selected page. A page's identifier is its target object's string, and every
 * identifier gets a new AuthButtonStackViewController. PrepareViewController parses that string as
 * an index into LoginButtonItems and adds a RoundedButton running the item's command. After each
 * transition, the arrow matching index 0 or 1 is switched on and the arrows at the ends are
 * hidden.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Extensions;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models.Cms;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Onboarding
{
    public class LoginButtonsPageConrollerDelegate : NSPageControllerDelegate
    {
        private NSButton _leftButton;
        private NSButton _rightButton;

        private List<NSObject> _loginPageModels;

        /// <summary>
        /// The items the pages show, one each; a page's identifier is its item's index.
        /// </summary>
        public IList<LoginButtonItem> LoginButtonItems { get; set; }

        public LoginButtonsPageConrollerDelegate(NSButton leftButton, NSButton rightButton)
        {
            _leftButton = leftButton;
            _rightButton = rightButton;
        }

        public override string GetIdentifier(NSPageController pageController, NSObject targetObject)
        {
            return targetObject.ToString();
        }

        public override NSViewController GetViewController(NSPageController pageController, string identifier)
        {
            return new AuthButtonStackViewController();
        }

        /// <summary>
        /// The page's stack holds the button of its item, which runs the item's command.
        /// </summary>
        public override void PrepareViewController(NSPageController pageController, NSViewController viewController, NSObject targetObject)
        {
            var stack = ((AuthButtonStackViewController)viewController).AuthButtonsStackView;
            // A controller that already holds a button is left as is, so preparing the same page
            // again adds no second button.
            if (stack.ArrangedSubviews.Length > 0)
                return;
            // The target object's text must parse as an int within the list, so "2" picks the
            // third item; any other text makes int.Parse or the indexer throw.
            var item = LoginButtonItems[int.Parse(targetObject.ToString())];
            var button = new RoundedButton { Command = item.ButtonCommand };
            button.StringValue = item.Label;
            stack.AddArrangedSubview(button);
        }

        public override void DidTransition(NSPageController pageController, NSObject targetObject)
        {
            if (pageController.SelectedIndex == 0)
            {
                _leftButton.State = NSCellStateValue.On;
            }
            else if (pageController.SelectedIndex == 1)
            {
                _rightButton.State = NSCellStateValue.On;
            }
            SetArrowsVisibility(pageController);
        }

        public override void WillStartLiveTransition(NSPageController pageController)
        {
        }

        public override void DidEndLiveTransition(NSPageController pageController)
        {
        }

        public void SetArrowsVisibility(NSPageController pageController)
        {
            // With three arranged objects, index 0 hides the left arrow, index 2 hides the right
            // one, and index 1 shows both; with a single object, both arrows are hidden.
            _leftButton.Hidden = pageController.SelectedIndex <= 0;
            _rightButton.Hidden = pageController.SelectedIndex >= pageController.ArrangedObjects.Length - 1;
        }
    }
}
