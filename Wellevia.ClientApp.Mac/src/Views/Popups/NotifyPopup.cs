/*
 * Shows a short-lived notification popup with a message and an optional image from a
 * NotifyViewModel. It sits over a tinted background with a fully transparent content background
 * and no blur. When the view appears, it shows the content view and then hides it again after a
 * two-second delay.
 */
using System.Threading.Tasks;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Popups;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    [Register("NotifyPopup")]
    public class NotifyPopup : BasePopupView
    {

        #region Declare Controls
        #region Vars

        string _image;

        #endregion

        #region Outlet

        [Outlet]
        NSImageView img { get; set; }

        [Outlet]
        NSTextField lbl { get; set; }

        [Outlet]
        ViewWithCommand viewContent { get; set; }

        #endregion
        #endregion

        public NotifyPopup() : base(nameof(NotifyPopup))
        {
        }

        #region Overrides

        protected override NSColor BackgroundTintColor => NSColor.FromDeviceRgba(0, 76, 241, 150);

        protected override NSColor ContentBackgroundColor => NSColor.FromDeviceRgba(0, 0, 0, 0);

        protected override ViewWithCommand ViewContent => viewContent;

        public string Image
        {
            get => _image;
            set
            {
                _image = value;
                // A null or empty name clears the image instead of looking one up. ImageNamed
                // returns null for a name it cannot find, which also leaves the image view empty.
                img.Image = string.IsNullOrEmpty(value) ? null : NSImage.ImageNamed(value);
            }
        }

        protected override void InitializeCustomViews()
        {
            // Blur is turned off here, so only the tint colour above shows behind the popup.
            PerformBlurEffect = false;
           
        }

        protected override void InitializeBindings()
        {
            var set = this.CreateBindingSet<NotifyPopup, NotifyViewModel>();
            set.Bind(lbl).For(v => v.StringValue).To(vm => vm.Message);
            // This binds to the popup itself, so each new value from the view model goes through
            // the Image setter above.
            set.Bind(this).For(v => v.Image).To(vm => vm.Image);
            set.Apply();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            ViewWillAppear();

             ShowView(ViewContent);
             // The 2000 ms delay is not awaited, so ViewDidAppear returns at once and the hide
             // runs later as a task continuation.
             Task.Delay(2000).ContinueWith(t => HideView(ViewContent));;
   
        }

        void CloseView(object e)
        {
    
        }
        #endregion
    }
}
