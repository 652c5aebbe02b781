/*
 * A header panel whose subviews come from an interface file through [Outlet] setters, each storing
 * into a private field that a read-only public property exposes. Panels made in code (the CGRect
 * and parameterless constructors) run Initialize to create the activated-button map; the NSCoder,
 * handle and NSObjectFlag constructors leave it null. ActivateButtons turns ButtonType values into
 * RoundedButtons, appends them to the outlet stack view and records each in that map, which
 * BaseHeader reads back through ActivatedButtons.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields;
using AppKit;
using CoreGraphics;
using MvvmCross.Binding.BindingContext;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels.Base
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, the name an interface
    /// file uses to instantiate it.
    /// </summary>
    [Register("DescriptionColorfulPanelView")]
    public class DescriptionColorfulPanelView : CustomViewBase<DescriptionColorfulPanelView>
    {
        /// <summary>
        /// Member names double as resource keys: ActivateButtons looks up ButtonType.ToString(), so
        /// renaming a member changes which localized title its button gets.
        /// </summary>
        public enum ButtonType
        {
            Follow,
            ActionCircle,
            PrintedMusic,
            Followers,
            Saved,
            Play,
            EditInstrument,
            ChangePhoto,
            Done,
            Share,
            PhysicalCopy,
            Licensing,
        }

        /// <summary>
        /// Maps each activated type to its single button; null until Initialize runs, and only
        /// ActivateButtons adds entries.
        /// </summary>
        private IDictionary<ButtonType, RoundedButton> _activatedButtons;

        public IDictionary<ButtonType, RoundedButton> ActivatedButtons
        {
            get => _activatedButtons;
            // The private setter stops outside code from replacing the map, though holders of the
            // getter's result can still change its entries.
            private set => _activatedButtons = value;
        }

        /// <summary>
        /// Exposed only through read-only getters; the panel itself never changes their constants.
        /// </summary>
        private NSLayoutConstraint _constraintImageContainerHeight;
        private NSLayoutConstraint _constraintImageContainerWidth;

        private MvxCachedImageView _imgBackground;
        private MvxCachedImageView _imgCover;
        private MvxCachedImageView _imgDetails1;

        /// <summary>
        /// Typed as a plain NSView, unlike _imgDetails1, so callers get no image-view members from
        /// ImgDetails2.
        /// </summary>
        private NSView _imgDetails2;

        public MvxCachedImageView ImgDetails1 => _imgDetails1;

        private WelleviaTextField _lblDescription;

        public WelleviaTextField LblDescription => _lblDescription;

        private WelleviaTextField _lblDetails1;

        public WelleviaTextField LblDetails1 => _lblDetails1;

        private WelleviaTextField _lblDetails2;

        public WelleviaTextField LblDetails2 => _lblDetails2;

        private WelleviaTextField _lblDetails3;

        public WelleviaTextField LblDetails3 => _lblDetails3;

        private WelleviaTextField _lblDetails4;

        public WelleviaTextField LblDetails4 => _lblDetails4;
        
        private WelleviaTextField _lblDetails5;

        public WelleviaTextField LblDetails5 => _lblDetails5;

        private WelleviaTextField _lblPreTitle;

        public WelleviaTextField LblPreTitle => _lblPreTitle;

        private WelleviaTextField _lblTitle;

        public WelleviaTextField LblTitle => _lblTitle;

        /// <summary>
        /// Exposed as MoreSectionLbl; BaseHeader hides and shows it together with the click area.
        /// </summary>
        private NSTextField _moreLbl;

        private ViewWithCommand _moreSectionClickAreaView;

        private NSStackView _stackViewButtonsContainer;

        private NSView _viewDescriptionContainer;

        private NSView _viewDetailsContainer;

        private NSStackView _viewDetailsContainer1;
        private NSStackView _viewDetailsContainer2;
        private NSView _viewDetailsImgContainer1;
        private NSView _viewDetailsImgContainer2;

        private NSView _viewImgBackgroundForeground;

        public MvxCachedImageView ImgBackground => _imgBackground;

        public MvxCachedImageView ImgCover => _imgCover;
        public NSView ImgDetails2 => _imgDetails2;

        public NSStackView StackViewButtonsContainer => _stackViewButtonsContainer;

        public NSView ViewDescriptionContainer => _viewDescriptionContainer;


        public NSView ViewDetailsContainer => _viewDetailsContainer;

        public NSStackView ViewDetailsContainer1 => _viewDetailsContainer1;

        public NSStackView ViewDetailsContainer2 => _viewDetailsContainer2;

        public NSView ViewDetailsImgContainer1 => _viewDetailsImgContainer1;

        public NSView ViewDetailsImgContainer2 => _viewDetailsImgContainer2;

        public NSView ViewImgBackgroundForeground => _viewImgBackgroundForeground;
        

        public NSLayoutConstraint ConstraintImageContainerWidth => _constraintImageContainerWidth;

        public NSLayoutConstraint ConstraintImageContainerHeight => _constraintImageContainerHeight;
        public NSTextField MoreSectionLbl => _moreLbl;

        public ViewWithCommand MoreSectionClickArea => _moreSectionClickAreaView;

        public DescriptionColorfulPanelView(CGRect frameRect)
            : base(frameRect)
        {
            Initialize();
        }

        //Called when created directly from a XIB file
        public DescriptionColorfulPanelView(NSCoder coder)
            : base(coder)
        {
        }

        public DescriptionColorfulPanelView()
        {
            Initialize();
        }

        protected internal DescriptionColorfulPanelView(IntPtr handle) : base(handle)
        {
        }

        protected DescriptionColorfulPanelView(NSObjectFlag t)
        {
        }

        /// <summary>
        /// A panel made in code starts with no activated buttons.
        /// </summary>
        private void Initialize()
        {
            // Without this map, the ContainsKey call in ActivateButtons would throw
            // NullReferenceException.
            _activatedButtons = new Dictionary<ButtonType, RoundedButton>();
        }

        public void ActivateButtons(params ButtonType[] buttonTypes)
        {
            // Each type gets one button in the buttons' stack, titled by the resource of its name.
            foreach (var buttonType in buttonTypes)
            {
                // The check also covers repeats within one call, because each button is recorded
                // before the next type is read: ActivateButtons(Play, Play, Share) adds two
                // buttons, and a later ActivateButtons(Share) adds none.
                if (_activatedButtons.ContainsKey(buttonType))
                    continue;

                // GetString uses the current UI culture; when it returns null, the enum name
                // itself, such as "PhysicalCopy", becomes the title.
                var button = new RoundedButton { StringValue = AppResource.ResourceManager.GetString(buttonType.ToString()) ?? buttonType.ToString() };
                // Buttons are appended in argument order, so the stack shows them in the order
                // they were first activated; a null stack outlet makes this line throw.
                _stackViewButtonsContainer.AddArrangedSubview(button);
                _activatedButtons[buttonType] = button;
            }
        }

        #region -- Member Variables --

        /// <summary>
        /// Each outlet's property name is the name the interface file connects to; renaming one
        /// breaks that link, and an outlet left unconnected makes its public getter return null.
        /// </summary>
        [Outlet]
        private NSLayoutConstraint constraintImageContainerHeight { set => _constraintImageContainerHeight = value; }

        [Outlet]
        private NSLayoutConstraint constraintImageContainerWidth { set => _constraintImageContainerWidth = value; }

        [Outlet]
        private MvxCachedImageView imgBackground { set => _imgBackground = value; }

        [Outlet]
        private MvxCachedImageView imgCover { set => _imgCover = value; }

        [Outlet]
        private MvxCachedImageView imgDetails1 { set => _imgDetails1 = value; }

        [Outlet]
        private NSView imgDetails2 { set => _imgDetails2 = value; }

        [Outlet]
        private WelleviaTextField lblDescription { set => _lblDescription = value; }

        [Outlet]
        private WelleviaTextField lblDetails1 { set => _lblDetails1 = value; }

        [Outlet]
        private WelleviaTextField lblDetails2 { set => _lblDetails2 = value; }

        [Outlet]
        private WelleviaTextField lblDetails3 { set => _lblDetails3 = value; }

        [Outlet]
        private WelleviaTextField lblDetails4 { set => _lblDetails4 = value; }
        
        [Outlet]
        private WelleviaTextField lblDetails5 { set => _lblDetails5 = value; }

        [Outlet]
        private WelleviaTextField lblPreTitle { set => _lblPreTitle = value; }

        [Outlet]
        private WelleviaTextField lblTitle { set => _lblTitle = value; }

        /// <summary>
        /// Unlike the other outlets, this one and MoreSectionClickAreaView start with a capital
        /// letter, and the interface file must use that exact spelling.
        /// </summary>
        [Outlet]
        private NSTextField MoreLbl { set => _moreLbl = value; }

        [Outlet]
        private ViewWithCommand MoreSectionClickAreaView { set => _moreSectionClickAreaView = value; }

        [Outlet]
        private NSStackView stackViewButtonsContainer { set => _stackViewButtonsContainer = value; }

        [Outlet]
        private NSView viewDescriptionContainer { set => _viewDescriptionContainer = value; }

        [Outlet]
        private NSView viewDetailsContainer { set => _viewDetailsContainer = value; }

        [Outlet]
        private NSStackView viewDetailsContainer1 { set => _viewDetailsContainer1 = value; }

        [Outlet]
        private NSStackView viewDetailsContainer2 { set => _viewDetailsContainer2 = value; }

        [Outlet]
        private NSView viewDetailsImgContainer1 { set => _viewDetailsImgContainer1 = value; }

        [Outlet]
        private NSView viewDetailsImgContainer2 { set => _viewDetailsImgContainer2 = value; }

        [Outlet]
        private NSView viewImgBackgroundForeground { set => _viewImgBackgroundForeground = value; }


        private void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
