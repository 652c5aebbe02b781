/*
 * Screen for choosing instruments as search filters. A search field narrows the view model's
 * Items, a table lists them, and the selected ones appear as tag views in a stack view. Bindings
 * set up in ViewDidLoad push the selection count and the SelectedItems collection into this view's
 * setters. SelectedItems listens for collection changes and adds, removes or rebuilds tags on the
 * main thread. The search field's focus and editing events write SearchTerm back to the view model
 * and restyle the underline box.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Platforms.Mac.Views;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Services;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.Popups;
using static AppKit.NSBox;
using static AppKit.NSButton;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class InstrumentsFilterView : MvxViewController
    {
        /// <summary>
        /// Maps each selected item to the tag view shown for it. An item gets at most one tag,
        /// because adding checks the key first.
        /// </summary>
        private readonly Dictionary<InstrumentFilterItem, InstrumentFilterItemView> _selectedInstrumentModelAndViewPair;

        public InstrumentsFilterView() : base("InstrumentsFilterView", null)
        {
            _selectedInstrumentModelAndViewPair = new Dictionary<InstrumentFilterItem, InstrumentFilterItemView>();
        }

        public InstrumentsFilterViewModel TypedViewModel => ViewModel as InstrumentsFilterViewModel;

        /// <summary>
        /// Only the count label's visibility is set here; its text is bound separately to the same
        /// count. A value of 0 hides it.
        /// </summary>
        public int ActiveFilterCount
        {
            set { lblGroupCount.Hidden = (value == 0); }
        }

        public MvxObservableCollection<InstrumentFilterItem> SelectedItems
        {
            set
            {
                value.CollectionChanged += SelectedItems_CollectionChanged;
                // The items picked before the screen opened show as tags too.
                SelectedItems_CollectionChanged(value, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            SetupView();
            SetupBindings();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // View.Window must exist by now. The title, background colour and Aqua appearance are
            // applied to the hosting window each time the screen appears.
            View.Window.Title = AppResource.Search;
            View.Window.BackgroundColor = Colors.GrayBackground;
            View.Window.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
        }


        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            // Only the focus handler is cleared when the screen goes away; the editing event
            // subscriptions stay on the field.
            txtFldSearch.FocusReceiving = null;
        }

        private void SetupView()
        {
            SearchFieldUtil.Setup(boxSearchFieldUnderline);
            txtFldSearch.FocusReceiving = SearchFieldFocusReceivingdHandler;
            txtFldSearch.EditingBegan += SearchFieldEditingBeganHandler;
            txtFldSearch.EditingEnded += SearchFieldEditingEndedHandler;
            // The cancel button starts hidden, and it is hidden again whenever editing ends with
            // an empty term.
            btnCancelSearch.Hidden = true;
        }

        private void SetupBindings()
        {
            // Without an InstrumentsFilterViewModel, no table source or bindings are set up.
            if (TypedViewModel == null) return;
            var set = this.CreateBindingSet<InstrumentsFilterView, InstrumentsFilterViewModel>();
            var instrumentsSource = new MvxTableViewSource(tblView);
            // Each instrument's row is its cell, as the layout's column names it.
            if (tblView.TableColumns().Length == 0)
                tblView.AddColumn(new NSTableColumn(nameof(InstrumentCell)));
            tblView.Source = instrumentsSource;
            // A click on an instrument's row selects it, or unselects it.
            instrumentsSource.SelectionChangedCommand = new MvvmCross.Commands.MvxCommand<InstrumentFilterItem>(item => item.ClickCommand.Execute(null));
            set.Bind(txtFldSearch).To(vm => vm.SearchTerm);
            set.Bind(instrumentsSource).For(v => v.ItemsSource).To(vm => vm.Items);
            // Binding to these write-only properties runs their setters each time the view model's
            // values change.
            set.Bind(this).For(nameof(ActiveFilterCount)).To(vm => vm.SelectedInstrumentsCount);
            set.Bind(this).For(nameof(SelectedItems)).To(vm => vm.SelectedItems);
            set.Bind(lblGroupCount).For(v => v.StringValue).To(vm => vm.SelectedInstrumentsCount);
            // "Activated" and "Visible" are named by string, so these binding targets are looked
            // up on the button at run time.
            set.Bind(btnReset).For("Activated").To(vm => vm.ResetInstrumentsCommand);
            set.Bind(btnReset).For("Visible").To(vm => vm.IsResetAvailable);
            set.Apply();
        }

        private void SearchFieldFocusReceivingdHandler(object sender)
        {
            var editingEventsTextField = (sender as TextFieldExtendedEvents);
            // As soon as the field gets focus, its current text is pushed to SearchTerm.
            TypedViewModel.SearchTerm = editingEventsTextField.StringValue;
            SearchFieldUtil.ChangeUnderlineToIndicatePointerEntered(boxSearchFieldUnderline);
        }

        private void SearchFieldEditingBeganHandler(object sender, EventArgs e)
        {
            SearchFieldUtil.ChangeUnderlineToIndicateFocusGrabbed(boxSearchFieldUnderline);
        }

        private void SetTextFieldActivatedStyle()
        {
            // The style changes wait 5 ms on a background task, then run on the main thread, since
            // they touch views.
            Task.Delay(5).ContinueWith(c =>
            {
                InvokeOnMainThread(() =>
                {
                    txtFldSearch.SelectText(this);
                    SearchFieldUtil.ChangeUnderlineToDefault(boxSearchFieldUnderline);
                    btnCancelSearch.Hidden = false;
                    lblInstrument.StringValue = AppResource.Instruments;
                });
            });
        }

        private void SearchFieldEditingEndedHandler(object sender, EventArgs e)
        {
            // The typed text is written to SearchTerm before the checks below read it back.
            TypedViewModel.SearchTerm = ((TextFieldExtendedEvents)sender).StringValue;
            if (TypedViewModel.SearchTerm == null || TypedViewModel.SearchTerm.Length == 0)
            {
                btnCancelSearch.Hidden = true;
                //if the user was not activated the search fields, show all the instruments 
                if (TypedViewModel.Items.Count == 0 && NSApplication.SharedApplication.KeyWindow != null)
                {
                    // This runs only for an empty term with an empty list while some window is
                    // key. Without a key window, nothing is cleared.
                    TypedViewModel.ClearSearchCommand.Execute(null);
                }
            }

            if (TypedViewModel.Items.Count > 0)
            {
                // For example, 12 listed items with 2 selected gives "Instruments: 12", while 0
                // selected gives just "Instruments". The number shown is the item count, not the
                // selection count.
                lblInstrument.StringValue = TypedViewModel.SelectedInstrumentsCount == 0
                ? AppResource.Instruments
                : AppResource.Instruments + ": " + TypedViewModel.Items.Count.ToString();
            }
            else
            {
                // An empty list shows the no-result title, whatever the term.
                lblInstrument.StringValue = AppResource.Search_NoResult_Title;
            }
            SearchFieldUtil.ChangeUnderlineToDefault(boxSearchFieldUnderline);
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // All tag work is queued on the main thread because it changes views.
            BeginInvokeOnMainThread(() =>
            {
                // The container's visibility follows the selected count as it stands when this
                // block runs, before the tags change.
                selectedInstrumentsContainer.Hidden = TypedViewModel.SelectedInstrumentsCount == 0;
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (InstrumentFilterItem model in e.NewItems)
                        {
                            AddOrUpdateSelecteditemInStackView(model);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Only the first removed item is handled, and only when the removal
                        // reported a valid index. An index of -1 leaves the tags as they are.
                        if (e.OldStartingIndex >= 0)
                        {
                            RemoveSelectedItemFromStackView((InstrumentFilterItem)e.OldItems[0]);
                        }
                        break;
                    // Replace and Move leave the existing tags unchanged.
                    case NotifyCollectionChangedAction.Replace:
                     
                        break;
                    case NotifyCollectionChangedAction.Move:
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // A Reset removes all existing tags, then adds the items still in the
                        // collection.
                        foreach (var oldModel in new List<InstrumentFilterItem>(_selectedInstrumentModelAndViewPair.Keys))
                        {
                            RemoveSelectedItemFromStackView(oldModel);
                        }
                        foreach (InstrumentFilterItem model in TypedViewModel.SelectedItems)
                        {
                            AddOrUpdateSelecteditemInStackView(model);
                        }
                        break;
                }

            });

        }

        private void AddOrUpdateSelecteditemInStackView(InstrumentFilterItem model)
        {
            // Adding a tag always shows the container, even if the count check above had just
            // hidden it.
            if (selectedInstrumentsContainer.Hidden) { selectedInstrumentsContainer.Hidden = false; }

            if (_selectedInstrumentModelAndViewPair.ContainsKey(model))
            {
                // A known item only has its model set again on its existing tag, so no second tag
                // is made.
                _selectedInstrumentModelAndViewPair[model].Model = model;
            }
            else
            {
                var itemView = InstrumentFilterItemView.Create(model);
                _selectedInstrumentModelAndViewPair.Add(model, itemView);
                // The first tag goes to the trailing gravity area, and every later tag goes to the
                // leading area.
                if (stackSelectedInstruments.Views.Length == 0)
                {
                    stackSelectedInstruments.AddView(itemView, NSStackViewGravity.Trailing);
                }
                else
                {
                    stackSelectedInstruments.AddView(itemView, NSStackViewGravity.Leading);
                }
            }

        }
        private void RemoveSelectedItemFromStackView(InstrumentFilterItem model)
        {
            // An item with no tag is ignored, so removing an unknown or already removed item does
            // nothing.
            if (_selectedInstrumentModelAndViewPair.ContainsKey(model))
            {
                stackSelectedInstruments.RemoveView(_selectedInstrumentModelAndViewPair[model]);
                _selectedInstrumentModelAndViewPair.Remove(model);
            }
        }
    }
}
