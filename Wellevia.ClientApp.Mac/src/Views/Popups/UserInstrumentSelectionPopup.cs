/*
 * Shows the instrument-selection popup for InstrumentSelection2ViewModel: a searchable collection
 * of instruments to choose from, a table of the instruments already chosen, and an action button.
 * The outlet setters do more than store the XIB views. They wrap placeholder views in a
 * RoundedButton and a RoundedSearchField, attach a click recognizer that runs the view model's
 * cancel command, and give the collection view its data source. InitializeCustomViews styles the
 * search area and makes clicks on it focus the field. InitializeBindings then ties every control
 * to the view model, so the outlets have to be connected before the bindings are built.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Views;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Instrument;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using SkiaSharp.Views.Mac;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register(nameof(UserInstrumentSelectionPopup))]
    [MvxViewFor(typeof(InstrumentSelection2ViewModel))]
    public partial class UserInstrumentSelectionPopup : BasePopupView
    {
        public UserInstrumentSelectionPopup() : base(nameof(UserInstrumentSelectionPopup))
        {
        }

        #region Fields

        /// <summary>
        /// Backing value for WasLoaded; only a true value triggers the reloads.
        /// </summary>
        private bool _wasLoaded;
        
        /// <summary>
        /// Created by the buttonPlaceholder setter, and InitializeBindings binds to it, so it is
        /// null if that outlet was never connected.
        /// </summary>
        private RoundedButton _roundedButton;

        private RoundedSearchField _roundedSearchField;

        private NSView _buttonPlaceholder;

        private NSImageView _closeImageView;

        private NSCollectionView _collectionInstruments;

        private NSView _viewSearchPlaceholder;

        #endregion

        #region Properties
        
        protected override ViewWithCommand ViewContent => viewContent;
        [Outlet]
        private NSView buttonPlaceholder
        {
            set
            {
                _buttonPlaceholder = value;
                // A new RoundedButton is built on the placeholder just received and handed to Set,
                // together with a reference to _roundedButton, the field the bindings use.
                Set(ref _roundedButton, new RoundedButton(value));
            }
        }

        [Outlet]
        private NSImageView CloseImageView
        {
            set
            {
                _closeImageView = value;
                // Because of the cast and the null checks, a click does nothing when the view
                // model is not a BasePopupViewModel or has no cancel command.
                Centraler.AddGestureRecognizer(value, new NSClickGestureRecognizer(() => (ViewModel as BasePopupViewModel)?.CancelCommand?.Execute()));
            }
        }

        [Outlet]
        private ViewWithCommand CloseViewWithCommand { set; get; }

        [Outlet]
        private NSCollectionView collectionInstruments
        {
            get => _collectionInstruments;
            set
            {
                _collectionInstruments = value;
                // Whenever the outlet is connected, a data source is created around the collection
                // view itself, and it replaces any earlier data source.
                value.DataSource = new HorizontalCollectionViewDatasourceHandlingCollectionChanged(value);
            }
        }

        [Outlet]
        private NSLayoutConstraint constraintCollectionInstruments { set; get; }

        [Outlet]
        private NSLayoutConstraint constraintTableSelectedInstrumentsHeight { set; get; }

        [Outlet]
        private NSTextField lblContentDescription { set; get; }

        [Outlet]
        private NSTextField lblContentDescriptionAfterAdd { set; get; }

        [Outlet]
        private NSTextField lblContentTitle { set; get; }

        [Outlet]
        private NSTextField lblContentTitleAfterAdd { set; get; }

        [Outlet]
        private NSTableView tblSelectedInstruments { set; get; }

        [Outlet]
        private ViewWithCommand viewContent { set; get; }

        [Outlet]
        private NSView viewSearchPlaceholder
        {
            get => _viewSearchPlaceholder;
            set
            {
                _viewSearchPlaceholder = value;
                Set(ref _roundedSearchField, new RoundedSearchField(value));
            }
        }

        /// <summary>
        /// Once the instruments are read, the tables show them.
        /// </summary>
        public bool WasLoaded
        {
            get => _wasLoaded;
            set
            {
                _wasLoaded = value;
                // A false value is only stored; the table and the collection are reloaded only
                // when the view model reports the instruments as loaded.
                if (!value)
                    return;
                tblSelectedInstruments.ReloadData();
                collectionInstruments.ReloadData();
            }
        }

        /// <summary>
        /// The height of a chosen instrument's row.
        /// </summary>
        public int RowHeight
        {
            // The table's row height is a floating-point value, so the cast drops the fraction: a
            // height of 44.5 reads back as 44.
            get => (int)tblSelectedInstruments.RowHeight;
            set => tblSelectedInstruments.RowHeight = value;
        }

        #endregion

        #region Overrides

        protected override void InitializeCustomViews()
        {
            // The layer has to be enabled before a CornerRadius on it can take effect; the radius
            // here is 4 points.
            viewSearchPlaceholder.WantsLayer = true;
            viewSearchPlaceholder.Layer.CornerRadius = 4;

            Centraler.AddGestureRecognizer(viewSearchPlaceholder, () =>
            {
                // Keyboard focus moves to the search field only when the field is not already the
                // window's first responder.
                if (!_roundedSearchField.CurrentField.Equals(View.Window.FirstResponder))
                    View.Window.MakeFirstResponder(_roundedSearchField.CurrentField);
            });
        }

        protected override void InitializeBindings()
        {
            //Bindings

            var roundedButtonBinding = this.CreateBindingSet<UserInstrumentSelectionPopup, InstrumentSelection2ViewModel>();
            // The button's title, colors and command all come from the view model; the colors
            // arrive as strings, and StringToColorConverter turns them into colors without any
            // converter parameter.
            roundedButtonBinding.Bind(_roundedButton).For(b => b.StringValue).To(vm => vm.SelectInstrumentButtonTitle);
            roundedButtonBinding.Bind(_roundedButton).For(b => b.BaseColorSource).To(vm => vm.ButtonBaseColor)
                .WithConversion(new StringToColorConverter(), null);
            roundedButtonBinding.Bind(_roundedButton).For(b => b.FontColorSource).To(vm => vm.ButtonFontColor)
                .WithConversion(new StringToColorConverter(), null);
            roundedButtonBinding.Bind(_roundedButton).For(v => v.Command).To(vm => vm.SelectInstrumentButtonSelectCommand);

            var roundedFieldBinding = this.CreateBindingSet<UserInstrumentSelectionPopup, InstrumentSelection2ViewModel>();
            roundedFieldBinding.Bind(_roundedSearchField).For(b => b.SearchText).To(vm => vm.SearchTerm).SourceDescribed(s => s.FireAwayOnProperty(nameof(RoundedSearchField.SearchTextSource)));
            roundedFieldBinding.Bind(_roundedSearchField).For(v => v.PlaceholderText).To(vm => vm.SearchPlaceholder);

            var collectionViewBinding = this.CreateBindingSet<UserInstrumentSelectionPopup, InstrumentSelection2ViewModel>();
            // Shows the instruments to choose from; each item is converted into an
            // InstrumentCollectionViewItem for display.
            collectionViewBinding.Bind(collectionInstruments).For("CollectionSource").To(vm => vm.Instruments).WithConversion(new Collection<InstrumentModel, InstrumentView, InstrumentCollectionViewItem>());

            collectionInstruments.ItemPrototype = new InstrumentCollectionViewItem(IntPtr.Zero);

            var tableViewBinding = this.CreateBindingSet<UserInstrumentSelectionPopup, InstrumentSelection2ViewModel>();
            // The chosen instruments fill the table through a converter that pairs InstrumentModel
            // with InstrumentRow; the same set also binds the view model's presenters onto this
            // popup.
            tableViewBinding.Bind(tblSelectedInstruments).For("TableSource").To(vm => vm.SelectedInstruments).WithConversion(new TableWithSourceWithoutSelection<InstrumentModel, InstrumentRow>());
            tableViewBinding.Bind(this).For(v => v.ViewControllerPresenter).To(vm => vm.ViewControllerPresenter);
            tableViewBinding.Bind(this).For(v => v.ViewPresenter).To(vm => vm.ViewPresenter);
            tableViewBinding.Bind(this).For(v => v.PopupPresenter).To(vm => vm.PopupPresenter);


            var constraintBinding = this.CreateBindingSet<UserInstrumentSelectionPopup, InstrumentSelection2ViewModel>();
            // RowHeight writes straight through to the table, so once the binding is applied the
            // view model's value replaces the row height set in the XIB.
            constraintBinding.Bind(this).For(v => v.WasLoaded).To(vm => vm.WasLoaded);
            constraintBinding.Bind(this).For(v => v.RowHeight).To(vm => vm.RowHeight);


            // Because of this order, WasLoaded and RowHeight reach the view before the table and
            // collection sources are bound.
            constraintBinding.Apply();
            tableViewBinding.Apply();
            collectionViewBinding.Apply();
            roundedFieldBinding.Apply();
            roundedButtonBinding.Apply();
        }

       

        #endregion
    }
}
