/*
 * Hosts the all-symbols tab: a collection view of preset symbol cells, with a rounded search field
 * placed inside a placeholder view. ViewDidLoad first builds the search field and registers the
 * cell class. SetupBindings then attaches a sectioned data source bound to the view model's Items
 * and passes the field's text on to the view model. The two public setters toggle the search field
 * after load. Both write the same Enabled flag, so whichever is set last decides it.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Views;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.TableSource.Cells.PresetSymbolCell;
using Wellevia.ClientApp.ScoreViewer.Constants;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.PresetSymbolTabs
{
    [Register("PresetSymbolAllTabViewController")]
    public partial class PresetSymbolAllTabViewController : MvxViewController
    {
        private RoundedSearchField _searchTextField;
        private PresetSymbolsAllViewModel _presetSymbolAllViewModel;
        private bool _isDataExists;
        private bool _isAvailableInternet;

        public PresetSymbolAllTabViewController() : base("PresetSymbolAllTabViewController", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Setting true disables the search field and false enables it. This needs
        /// _searchTextField, which exists only after ViewDidLoad has run SetupControls, so setting
        /// it earlier throws a NullReferenceException.
        /// </summary>
        public bool IsDataExists 
        {
            set 
            {
                _isDataExists = value;
                _searchTextField.Enabled = !_isDataExists;
            }
        }

        /// <summary>
        /// Enables the search field exactly when the value is true, overriding whatever
        /// IsDataExists set before. It has the same precondition: only after ViewDidLoad.
        /// </summary>
        public bool IsInternetAvailable 
        {
            set 
            {
                _isAvailableInternet = value;
                _searchTextField.Enabled = _isAvailableInternet;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // SetupControls must run first because SetupBindings subscribes to the search field
            // that SetupControls creates.
            SetupControls();
            SetupBindings();
        }

        private void SetupBindings()
        {
            var vm = ViewModel as PresetSymbolsAllViewModel;
            var source = new PresetSymbolsAllTabWithSectionsDataSource(PresetSymbolAllCollectionView);
            PresetSymbolAllCollectionView.DataSource = source;
            PresetSymbolAllCollectionView.Delegate = new PresetSymbolsAllTabDelegateFlowLayout();
            PresetSymbolAllCollectionView.ReloadData();
            var set = this.CreateBindingSet<PresetSymbolAllTabViewController, PresetSymbolsAllViewModel>();
            set.Bind(source)
               .To(v => v.Items);

            set.Apply();
            // The search follows each change of the field's own text; its cancel button clears it.
            _searchTextField.SearchTextChanged += (sender, args) => vm.SearchTerm = _searchTextField.SearchText;
            _searchTextField.ClearCommand = vm.ClearSearchFieldCommand;
        }

        private void SetupControls()
        {
            var color = NSColor.FromString(ScorePageColorConstants.LightGray1Color);
            SearchViewPlaceholder.WantsLayer = true;
            SearchViewPlaceholder.Layer.BorderColor = color.CGColor;
            // Items the collection view makes under the identifier "PresetSymbolCell" are created
            // from this class.
            PresetSymbolAllCollectionView.RegisterClassForItem(typeof(PresetSymbolCell), "PresetSymbolCell");
            PresetSymbolAllCollectionView.RegisterForDraggedTypes(new string[] { CustomTableViewDataSource.DragDropType });

            // The field starts 10 points in and is 10 points narrower than the placeholder. For
            // example, a 300-point placeholder gives a 290-point field running from x=10 to 300,
            // 30 points tall.
            _searchTextField = new RoundedSearchField(new CoreGraphics.CGRect(10, 0, SearchViewPlaceholder.Frame.Width - 10, 30));
            _searchTextField.LayerBackgroundColor = NSColor.FromString(ScorePageColorConstants.Background2Color);
            _searchTextField.PlaceholderText = (ViewModel as PresetSymbolsAllViewModel)?.SearchPlaceHolder;
            _searchTextField.TextField.Font = NSFont.BoldSystemFontOfSize(20);
            _searchTextField.CornerRadius = 5;
            _searchTextField.TextField.FocusRingType = NSFocusRingType.None;
            SearchViewPlaceholder.AddSubview(_searchTextField);
        }
    }
}
