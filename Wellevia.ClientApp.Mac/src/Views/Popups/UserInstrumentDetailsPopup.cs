/*
 * A popup for setting up one chosen instrument, bound to InstrumentConfigurationViewModel. The
 * confirm button is built when the btnConfirmContainer outlet is assigned, so it exists by the
 * time InitializeBindings binds its command, title and colours. Four binding sets cover the
 * button, the header, the genre and style tables, and the level slider, and all four are applied
 * at the end. The view model's WasLoaded flag reaches the WasLoaded property through a binding,
 * and a true value makes the two tables reload. The table heights come from the view model through
 * the bound layout constraints.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers.ValueConverters;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using SkiaSharp.Views.Mac;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register(nameof(UserInstrumentDetailsPopup))]
    public class UserInstrumentDetailsPopup : BasePopupView
    {
        /// <summary>
        /// The class name is handed to BasePopupView, the same name the Register attribute uses.
        /// </summary>
        public UserInstrumentDetailsPopup() : base(nameof(UserInstrumentDetailsPopup))
        {
        }

        #region Fields

        /// <summary>
        /// Backing field for WasLoaded; it stays false until the binding or a caller sets it.
        /// </summary>
        private bool _wasLoaded;
        
        /// <summary>
        /// Filled in by the btnConfirmContainer setter and null until that outlet is connected.
        /// </summary>
        private RoundedButton _addInstrumentButton;

        private NSView _btnConfirmContainer;

        #endregion

        #region Properties
                
        protected override ViewWithCommand ViewContent => viewContent;
        /// <summary>
        /// Setting this outlet builds the confirm button inside its container; the button bindings
        /// in InitializeBindings target that button.
        /// </summary>
        [Outlet]
        private NSView btnConfirmContainer
        {
            set
            {
                _btnConfirmContainer = value;
                // Set stores a new RoundedButton built on the container. If the outlet were
                // assigned again, the field would hold a new button, while bindings already
                // applied keep the earlier one.
                Set(ref _addInstrumentButton, new RoundedButton(value));
            }
        }

        /// <summary>
        /// Its Constant follows RelatedMusicGenresTableHeight, which sets the height of the genre
        /// table.
        /// </summary>
        [Outlet]
        private NSLayoutConstraint constraintTblGenre { set; get; }

        /// <summary>
        /// Its Constant follows PlayStyleTableHeight, which sets the height of the style table.
        /// </summary>
        [Outlet]
        private NSLayoutConstraint constraintTblPlayStyle { set; get; }

        [Outlet]
        private NSImageView imgTop { set; get; }

        [Outlet]
        private NSImageView imgTopInstrument { set; get; }

        [Outlet]
        private NSTextField lblGenre { set; get; }

        [Outlet]
        private NSTextField lblLevelEasy { set; get; }

        [Outlet]
        private NSTextField lblLevelHard { set; get; }

        [Outlet]
        private NSTextField lblLevelMedium { set; get; }

        [Outlet]
        private NSTextField lblMusicLevel { set; get; }

        [Outlet]
        private NSTextField lblPlayStyle { set; get; }

        [Outlet]
        private NSTextField lblTopInstrument { set; get; }

        /// <summary>
        /// Holds the play level through ObjectSource; its MaxValue is set once from the view model.
        /// </summary>
        [Outlet]
        private WelleviaSlider sliderLevel { set; get; }

        [Outlet]
        private NSTableView tblViewGenre { set; get; }

        [Outlet]
        private NSTableView tblViewStyle { set; get; }

        [Outlet]
        private ViewWithCommand viewContent { set; get; }

        /// <summary>
        /// Once the choices are set up, the tables show them.
        /// </summary>
        public bool WasLoaded
        {
            get => _wasLoaded;
            set
            {
                _wasLoaded = value;
                // A false value only records the flag. Each true value reloads both tables,
                // including a repeated true.
                if (!value)
                    return;
                // Both outlets must be connected before WasLoaded is set true, because the reload
                // goes straight to them.
                tblViewGenre.ReloadData();
                tblViewStyle.ReloadData();
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// No extra view setup is needed; everything here comes from bindings.
        /// </summary>
        protected override void InitializeCustomViews()
        {
        }

        protected override void InitializeBindings()
        {
            //Binddings

            var buttonBinding = this.CreateBindingSet<UserInstrumentDetailsPopup, InstrumentConfigurationViewModel>();
            // The button from the outlet setter must exist here, because the binding captures that
            // object.
            buttonBinding.Bind(_addInstrumentButton).For(v => v.Command).To(vm => vm.AddInstrumentCommand);
            buttonBinding.Bind(_addInstrumentButton).For(b => b.StringValue).To(vm => vm.SubmitButtonTitle);
            // Unlike the selection popup, these colours are bound without an NSColor conversion.
            buttonBinding.Bind(_addInstrumentButton).For(b => b.BaseColorSource).To(vm => vm.ButtonBaseColor);
            buttonBinding.Bind(_addInstrumentButton).For(b => b.FontColorSource).To(vm => vm.ButtonFontColor);

            var headerViewBinding = this.CreateBindingSet<UserInstrumentDetailsPopup, InstrumentConfigurationViewModel>();
            // No For is given, so the label's default binding property receives
            // SelectedInstrument.
            headerViewBinding.Bind(lblTopInstrument).To(vm => vm.SelectedInstrument);
            // ImagePath is a string that StringToImageValueConverter turns into the image; the
            // instrument icon below works the same way.
            headerViewBinding.Bind(imgTop).For(v => v.Image).To(vm => vm.ImagePath)
                .WithConversion(new StringToImageValueConverter(), null);
            // BackgroundColor is named by a string, and the colour string passes through
            // StringToColorConverter.
            headerViewBinding.Bind(imgTop).For("BackgroundColor").To(vm => vm.TopBackgroundColor)
                .WithConversion(new StringToColorConverter(), null);
            headerViewBinding.Bind(imgTopInstrument).For(v => v.Image).To(vm => vm.SelectedInstrumentIcon)
                .WithConversion(new StringToImageValueConverter(), null);

            var playStyleTableBinding = this.CreateBindingSet<UserInstrumentDetailsPopup, InstrumentConfigurationViewModel>();
            // The view model's three presenters are pushed onto the popup's own presenter
            // properties.
            playStyleTableBinding.Bind(this).For(v => v.ViewControllerPresenter).To(vm => vm.ViewControllerPresenter);
            playStyleTableBinding.Bind(this).For(v => v.ViewPresenter).To(vm => vm.ViewPresenter);
            playStyleTableBinding.Bind(this).For(v => v.PopupPresenter).To(vm => vm.PopupPresenter);
            // The genre table and the style table both use PlayStyleRow without row selection;
            // their heights are driven through the bound constraints below.
            playStyleTableBinding.Bind(tblViewGenre).For("TableSource").To(vm => vm.Genres).WithConversion(new TableWithSourceWithoutSelection<InstrumentDetailSelectableItemModel,
                        PlayStyleRow>());
            playStyleTableBinding.Bind(tblViewStyle).For("TableSource").To(vm => vm.PlayModes)
                .WithConversion(new TableWithSourceWithoutSelection<InstrumentDetailSelectableItemModel, PlayStyleRow>());
            // The style label is hidden whenever IsPlayStyleTableHidden is true.
            playStyleTableBinding.Bind(lblPlayStyle).For(v => v.Hidden).To(vm => vm.IsPlayStyleTableHidden);
            playStyleTableBinding.Bind(constraintTblPlayStyle).For(v => v.Constant).To(vm => vm.PlayStyleTableHeight);
            playStyleTableBinding.Bind(constraintTblGenre).For(v => v.Constant).To(vm => vm.RelatedMusicGenresTableHeight);

            var levelSliderBinding = this.CreateBindingSet<UserInstrumentDetailsPopup, InstrumentConfigurationViewModel>();
            // The slider position goes through ObjectSource, which notifies on change, so moving
            // the slider updates MaxValuePosition in the view model.
            levelSliderBinding.Bind(sliderLevel).For("ObjectSource").To(vm => vm.PlayLevel).SourceDescribed(d => d.FireAwayOnProperty(nameof(WelleviaSlider.ObjectSource)));
            // MaxValue is bound only once, so later view model changes to it do not resize the
            // slider.
            levelSliderBinding.Bind(sliderLevel).For(v => v.MaxValue).To(vm => vm.MaxValue).OneTime();
            // Through this binding the view model's load state reaches the WasLoaded setter, which
            // then reloads the tables.
            levelSliderBinding.Bind(this).For(v => v.WasLoaded).To(vm => vm.WasLoaded);
            levelSliderBinding.Bind(lblLevelEasy).For(v => v.StringValue).To(vm => vm.EasyLevelText);
            levelSliderBinding.Bind(lblLevelMedium).For(v => v.StringValue).To(vm => vm.MediumLevelText);
            levelSliderBinding.Bind(lblLevelHard).For(v => v.StringValue).To(vm => vm.HardLevelText);

            // The table set, with the presenters, is applied first, and the level slider set last.
            playStyleTableBinding.Apply();
            buttonBinding.Apply();
            headerViewBinding.Apply();
            // Because this set is applied last, the table sources are already bound when WasLoaded
            // first arrives, so a true value reloads tables that have their data.
            levelSliderBinding.Apply();
        }
        
        #endregion
    }
}
