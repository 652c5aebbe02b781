using System;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Clients.Providers.UploadMusic;
using Wellevia.ClientApp.Core.Validation.Converters;
using Wellevia.ClientApp.Core.Validation.ValidationRules;
using Wellevia.ClientApp.Core.ViewModels.Popups;
using Wellevia.ClientApp.Mac.Analytics.Events.Common;
using Wellevia.ClientApp.Mac.Analytics.Events.UploadPopup;
using Wellevia.ClientApp.Mac.Helpers.Settings;
using Wellevia.ClientApp.Mac.TextViews.ValidationViews;
using Wellevia.ClientApp.Mac.Views.MainView;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.RoundedTextFields;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using Wellevia.ClientApp.UI.Player;
using Microsoft.AppCenter.Analytics;

namespace Wellevia.ClientApp.Mac.Views.Popups
{

    /// <summary>
    /// Upload popup with title, artist and instrument fields, each paired with its own validation
    /// label.
    /// </summary>
    [Register("UploadPopupView")]
    public class UploadPopupView : BasePopupView
    {

        #region Declare Controls


        #region Outlet

        private ValidationTextView validationView_Name;
        RoundedButton _btnUpload;

        /// <summary>
        /// Lets the caller swap the converter that turns validation results into a single message;
        /// a default instance is used until then.
        /// </summary>
        public SingleValidationMessageConverter ValidationConverter
        {
            set { _validationConverter = value; }
        }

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

        /// <summary>
        /// The base popup shows and hides this view, so it must return the connected outlet.
        /// </summary>
        protected override ViewWithCommand ViewContent
        {
            get { return viewContent; }
        }

        protected override void InitializeCustomViews()
        {
            
        }

        protected override void InitializeBindings()
    {

    }

     /// <summary>
     /// Formatting helper that takes the text, font, line height and alignment together; alignment
     /// defaults to Left.
     /// </summary>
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
