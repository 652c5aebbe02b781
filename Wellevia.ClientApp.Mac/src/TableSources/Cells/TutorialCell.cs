/*
 * Shows one tutorial as a row with its name, a description of at most three lines, a seen mark,
 * and a click area that runs SelectTutorialCommand. SetupCellView runs the base setup and then
 * styles the description. IsSelected lets the owner recolour both labels.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Mac.Binding;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.TableSources.Cells
{
    [Register("TutorialCell")]
    public class TutorialCell : BaseTableViewCell<TutorialItemViewModel>
    {
        protected override void SetupCellView()
        {
            base.SetupCellView();

            // Initialize styles outlets, so it needs them to be connected when SetupCellView runs.
            Initialize();
        }

        public bool IsSelected
        {
            set
            {
                // Both labels share one colour: LightSlateGrey when selected and BluishGrey
                // otherwise. The value itself is not kept.
                TutorialNameLbl.TextColor = TutorialDescriptionLbl.TextColor = value ? Colors.LightSlateGrey : Colors.BluishGrey;
            }
        }

        protected override void SetBindings()
        {
            using (var set = this.CreateBindingSet<TutorialCell, TutorialItemViewModel>())
            {
                BindControl(TutorialNameLbl, vm => vm.Title);
                BindControl(TutorialDescriptionLbl, vm => vm.Description);
                BindControl(CellClickView, vm => vm.SelectTutorialCommand);
                // The seen mark is visible when the tutorial's IsViewed is true.
                BindVisibility(TutorialSeenImg, vm => vm.IsViewed);

                set.Apply();
            }
        }

        void Initialize()
        {
            // Sets 16 points of line spacing and a limit of 3 lines. Text past the third line is
            // cut with an ellipsis at its end.
            TutorialDescriptionLbl.SetLineSpacing(16);

            TutorialDescriptionLbl.MaximumNumberOfLines = 3;
            TutorialDescriptionLbl.LineBreakMode = NSLineBreakMode.TruncatingTail;
        }

        [Outlet]
        ViewWithCommand CellClickView { get; set; }

        [Outlet]
        WelleviaTextField TutorialDescriptionLbl { get; set; }

        [Outlet]
        WelleviaTextField TutorialNameLbl { get; set; }

        [Outlet]
        NSImageView TutorialSeenImg { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null, so a second call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (CellClickView != null)
            {
                CellClickView.Dispose();
                CellClickView = null;
            }

            if (TutorialDescriptionLbl != null)
            {
                TutorialDescriptionLbl.Dispose();
                TutorialDescriptionLbl = null;
            }

            if (TutorialNameLbl != null)
            {
                TutorialNameLbl.Dispose();
                TutorialNameLbl = null;
            }

            if (TutorialSeenImg != null)
            {
                TutorialSeenImg.Dispose();
                TutorialSeenImg = null;
            }
        }
    }
}
