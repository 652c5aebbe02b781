/*
 * Shows the ensemble filter: a table of ensembles the user can toggle, a label with how many are
 * selected, and a reset button. ViewDidLoad sets up the table and the title first and binds to the
 * ensemble filter view model after, because the item binding targets the table source that the
 * setup creates. The selected count feeds both the count label and ActiveFilterCount, which hides
 * the count badge and the reset button while nothing is selected.
 */
using System;
using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    [Register(nameof(EnsemblesFilterView))]
    public class EnsemblesFilterView : MvvmCross.Platforms.Mac.Views.MvxViewController
    {
        public EnsemblesFilterView()
        {
        }

        /// <summary>
        /// Null when the bound view model is not an EnsemblesFilterViewModel, because it uses an as
        /// cast.
        /// </summary>
        public EnsemblesFilterViewModel TypedViewModel => ViewModel as EnsemblesFilterViewModel;

        /// <summary>
        /// Write-only, and set by the binding from SelectedEnsemblesCount. The chained assignment
        /// gives all three controls the same Hidden flag: a count of 0 hides the count label, its
        /// box and reset, while a count of 3 shows all three.
        /// </summary>
        public int ActiveFilterCount
        {
            set => lblGroupCount.Hidden = boxGroupCount.Hidden = btnReset.Hidden = value.Equals(0);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Must come before SetupBindings, whose ItemsSource binding goes to the table source
            // created there.
            SetupView();
            SetupBindings();
        }

        private void SetupView()
        {
            // Starts with the badge and reset hidden until the binding delivers the real count.
            ActiveFilterCount = 0;
            // Each ensemble's row is its cell, as the layout's column names it.
            if (tblView.TableColumns().Length == 0)
                tblView.AddColumn(new NSTableColumn(nameof(GoupCell)));
            tblView.Source = new MvvmCross.Platforms.Mac.Binding.Views.MvxTableViewSource(tblView)
            {
                // A click on an ensemble's row selects it, or unselects it.
                SelectionChangedCommand = new MvvmCross.Commands.MvxCommand<EnsembleFilterItem>(item => item.IsSelected = !item.IsSelected)
            };

            lblGroup.StringValue = Wellevia.ClientApp.Core.Resources.AppResource.FilterSelector_Ensembles;
        }

        private void SetupBindings()
        {
            var b = this.CreateBindingSet<EnsemblesFilterView, EnsemblesFilterViewModel>();

            b.Bind(tblView.DataSource)
                .For("ItemsSource")
                .To(v => v.Items);

            b.Bind(btnReset)
                .For("Activated")
                .To(v => v.ResetEnsemblesCommand);

            b.Bind(lblGroupCount)
                .For(v => v.StringValue)
                .To(v => v.SelectedEnsemblesCount)
                .WithConversion("StringValue");

            b.Bind(this)
                .For(nameof(ActiveFilterCount))
                .To(v => v.SelectedEnsemblesCount);

            b.Apply();
        }

        [Outlet]
        private NSBox boxGroupCount { get; set; }

        [Outlet]
        private NSButton btnReset { get; set; }

        [Outlet]
        private NSTextField lblGroup { get; set; }

        [Outlet]
        private NSTextField lblGroupCount { get; set; }

        [Outlet]
        private NSTableView tblView { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (boxGroupCount != null)
            {
                boxGroupCount.Dispose();
                boxGroupCount = null;
            }

            if (btnReset != null)
            {
                btnReset.Dispose();
                btnReset = null;
            }

            if (lblGroup != null)
            {
                lblGroup.Dispose();
                lblGroup = null;
            }

            if (lblGroupCount != null)
            {
                lblGroupCount.Dispose();
                lblGroupCount = null;
            }

            if (tblView != null)
            {
                tblView.Dispose();
                tblView = null;
            }
        }
    }
}
