/*
 * Shows an upload form with title, artist and instruments fields and an upload button, bound to an
 * UploadPopupViewModel. InitializeCustomViews creates the upload button in code and places it in
 * the uploadMusicButton placeholder. InitializeBindings then binds that button to OkCommand, so
 * the button has to exist before the bindings are applied. The three text fields are bound to the
 * view model's matching properties. The exit button calls CancelCommand from an event handler
 * instead of a binding.
 */
using System;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Validation.Converters;
using Wellevia.ClientApp.Mac.TextViews.ValidationViews;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;

namespace Wellevia.ClientApp.Mac.Views.Popups
{

    [Register("UploadPopupView")]
    public class UploadPopupView : BasePopupView
    {
        public UploadPopupView() : base(nameof(UploadPopupView))
        {
        }


        #region Declare Controls


        #region Outlet

        private ValidationTextView validationView_Name;
        RoundedButton _btnUpload;

        public SingleValidationMessageConverter ValidationConverter
        {
            set { _validationConverter = value; }
        }

        /// <summary>
        /// Starts with a default instance; the write-only ValidationConverter property can replace
        /// it.
        /// </summary>
        SingleValidationMessageConverter _validationConverter = new SingleValidationMessageConverter();

        [Outlet]
        NSButton exitButton { get; set; }
        [Outlet]
        NSTextField LabelArtist { get; set; }
        [Outlet]
        NSTextField LabelInstruments { get; set; }
        [Outlet]
        NSTextField LabelTitle { get; set; }
        [Outlet]
        NSTextField LabelView { get; set; }

        [Outlet]
        RoundedTextField txtArtist { get; set; }

        [Outlet]
        WelleviaTextField txtArtistValidation { get; set; }

        [Outlet]
        RoundedTextField txtInstruments { get; set; }

        [Outlet]
        WelleviaTextField txtInstrumentsValidation { get; set; }

        [Outlet]
        RoundedTextField txtTitle { get; set; }

        [Outlet]
        WelleviaTextField txtTitleValidation { get; set; }

        [Outlet]
        NSView uploadMusicButton { get; set; }
        [Outlet]
        ViewWithCommand viewContent { get; set; }

        #endregion

        #endregion

        #region Overrides

        protected override ViewWithCommand ViewContent
        {
            get { return viewContent; }
        }

        /// <summary>
        /// The upload button is built in code inside its placeholder; the exit button cancels.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            // The button is made in code and placed inside the uploadMusicButton placeholder by
            // AddSubviewFillXY, instead of coming from the layout as an outlet.
            _btnUpload = new RoundedButton();
            uploadMusicButton.AddSubviewFillXY(_btnUpload);
            // The cast means the view model must be an UploadPopupViewModel when the button is
            // clicked. If CancelCommand is null, the click does nothing.
            exitButton.Activated += (sender, e) => ((UploadPopupViewModel)ViewModel).CancelCommand?.Execute();
        }

        protected override void InitializeBindings()
    {
            var set = this.CreateBindingSet<UploadPopupView, UploadPopupViewModel>();
            // Each field's StringValue is bound to the view model property of the same meaning:
            // title, artist and instruments.
            set.Bind(txtTitle).For(v => v.StringValue).To(vm => vm.Title);
            set.Bind(txtArtist).For(v => v.StringValue).To(vm => vm.Artist);
            set.Bind(txtInstruments).For(v => v.StringValue).To(vm => vm.Instruments);
            // This targets the button made in InitializeCustomViews. If that method had not run,
            // the field would be null and OkCommand would have no button to attach to.
            set.Bind(_btnUpload).For(v => v.Command).To(vm => vm.OkCommand);
            set.Apply();
    }

     private void SetTextStyle(NSTextField textField, string text, NSFont font, int lineHeight, NSTextAlignment textAlignment = NSTextAlignment.Left)
     {

     }

     private void SetErrorMessage(object sender, EventArgs e)
     {

     }

     private void SetError(string text, NSTextField view)
     {

     }

        #endregion
    }
}
