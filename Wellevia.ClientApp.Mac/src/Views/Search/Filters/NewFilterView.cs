/*
 * Screen for saving the current search filter under a new title. The save area's command is taken
 * directly from the view model, while bindings carry the title text, the clear button, the
 * validation message and whether saving is possible. The title field's focus and editing events
 * write its text to TitleString and switch the underline box between its pointer, focused and
 * default looks.
 */
using System;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Search.Filters
{
    public partial class NewFilterView : BaseViewController
    {
        public NewFilterViewModel TypedViewModel => ViewModel as NewFilterViewModel;

        public NewFilterView() : base(nameof(NewFilterView))
        {
        }

        public bool CanSaveFilter
        {
            set
            {
               // When saving is possible, the save box gets a 1-point border; otherwise its border
               // is 0.
               boxBtnSave.BorderWidth = value ? 1.0f : 0.0f;
            }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Each time the screen appears, its window gets this title and can no longer be
            // dragged by its background.
            View.Window.Title = "Save as new";
            View.Window.IsMovableByWindowBackground = false;
        }


        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            txtFld.FocusReceiving = null;
        }

        protected override void InitializeCustomViews()
        {
            // TypedViewModel must already be set here, because the command is read once rather
            // than bound.
            viewCommandSave.Command = TypedViewModel.SaveFilterCommand;
            SearchFieldUtil.Setup(boxTxtFldUnderline);
            txtFld.FocusReceiving = SearchFieldFocusReceivingdHandler;
            txtFld.EditingBegan += SearchFieldEditingBeganHandler;
            txtFld.EditingEnded += SearchFieldEditingEndedHandler;
        }

        protected override void InitializeBindings()
        {
            var set = this.CreateBindingSet<NewFilterView, NewFilterViewModel>();
            set.Bind(this).For(nameof(CanSaveFilter)).To(vm => vm.CanSaveFilter);
            set.Bind(txtFld).To(vm => vm.TitleString);
            set.Bind(btnClear).To(vm => vm.ClearTitleStringCommand);
            // The label hides when the message is null, empty or whitespace, so the text bound
            // below shows only when there is something to read.
            set.Bind(validationLabel).For(v => v.Hidden).ToExpression(vm => string.IsNullOrWhiteSpace(vm.TitleValidationMessage));
            set.Bind(validationLabel).For(v => v.StringValue).To(vm => vm.TitleValidationMessage);
            set.Apply();
        }


        private void SearchFieldFocusReceivingdHandler(object sender)
        {
            var editingEventsTextField = (sender as TextFieldExtendedEvents);
            TypedViewModel.TitleString = editingEventsTextField.StringValue;
            // On focus, the field's text is pushed to TitleString at once and the underline takes
            // its pointer look.
            SearchFieldUtil.ChangeUnderlineToIndicatePointerEntered(boxTxtFldUnderline);
        }

        private void SearchFieldEditingBeganHandler(object sender, EventArgs e)
        {
            SearchFieldUtil.ChangeUnderlineToIndicateFocusGrabbed(boxTxtFldUnderline);
        }

        private void SetTextFieldActivatedStyle()
        {
            SearchFieldUtil.ChangeUnderlineToDefault(boxTxtFldUnderline);
        }

        private void SearchFieldEditingEndedHandler(object sender, EventArgs e)
        {
            // When editing ends, the field's text is written to TitleString directly, as well as
            // through the binding set up above.
            TypedViewModel.TitleString = ((TextFieldExtendedEvents)sender).StringValue;           
            SearchFieldUtil.ChangeUnderlineToDefault(boxTxtFldUnderline);
        }
    }
}
