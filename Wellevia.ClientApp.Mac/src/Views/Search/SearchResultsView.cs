using System;
using AppKit;
using Wellevia.ClientApp.Core.Converters;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using MvvmCross.Platforms.Mac.Binding.Binders;
using MvvmCross.Platforms.Mac.Binding.Views;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Foundation.Register("SearchResultsView")]
    public partial class SearchResultsView : CustomViewBase<SearchResultsView>
    {
        BaseSearchViewModel _viewModel;

        private void Initialize()
        {

        }

        /// <summary>
        /// Write-only; the view keeps the model but exposes no getter.
        /// </summary>
        public BaseSearchViewModel ViewModel
        {
            set
            {
                _viewModel = value;
            }
        }

        /// <summary>
        /// Casts whatever delegate the table has, so it throws if the delegate is not an
        /// MvxTableViewSource, and returns null if none is set.
        /// </summary>
        public MvxTableViewSource TableSource
        {
            get
            {
                return (MvxTableViewSource)tblMusic.Delegate;
            }
        }
    
        /// <summary>
        /// The results table gets a source that draws each of the view model's items in its own cell
        /// (section title, work, artist, playlist, view all).
        /// </summary>
        internal void InitializeCustomViews()
        {
            tblMusic.Source = new LibraryItemsViewSource(_viewModel, tblMusic);
            SetupMvxBindings();
        }

        /// <summary>
        /// Picking a row opens its work, artist or playlist.
        /// </summary>
        private void SetupMvxBindings()
        {
            if (_viewModel != null && tblMusic.Source is MvxTableViewSource source)
                source.SelectionChangedCommand = new MvxCommand<BaseItemViewModel>(item => item.SelectCommand?.Execute());
        }
    }
}
