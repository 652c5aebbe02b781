using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Popups;
using Wellevia.ClientApp.Mac.Helpers.Constants;
using Wellevia.ClientApp.Mac.Views.PlaylistTableView;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Core.Validation.ValidationRules;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive;
using ObjCRuntime;
using Wellevia.ClientApp.Core.Services.Popup;
using Wellevia.ClientApp.Core.ViewModels.Main;
using Wellevia.ClientApp.Mac.Views.TableViews;
using Microsoft.AppCenter.Analytics;
using Wellevia.ClientApp.Mac.Analytics.Events.Common;
using Wellevia.ClientApp.Mac.Analytics.Events.PopUps;
using Wellevia.ClientApp.UI.Player;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Popup for adding a score to a playlist; the Register name must match the class name used by
    /// the Interface Builder file, or the outlets stay unconnected.
    /// </summary>
    [Register("AddToPlaylistPopup")]
    public class AddToPlaylistPopup : BasePopupView
    {
        #region Declare Controls
        #region Outlet

        [Outlet]
        NSImageView imgClose { get;  set; }

        [Outlet]
        NSTextField lblNewPlaylist { get;  set; }

        [Outlet]
        NSTextField lblTitle { get;  set; }

        [Outlet]
        NSTextField noContentLabel { get;  set; }

        [Outlet]
        NSScrollView playlistsScrollView { get;  set; }

        [Outlet]
        NSTableView tblView { get;  set; }

        [Outlet]
        ViewWithCommand viewContent { get;  set; }

        [Outlet]
        ViewWithCommand viewTouchAreaImageClose { get;  set; }

        [Outlet]
        ViewWithCommand viewTouchAreaNewPlaylist { get;  set; }
        #endregion

        #endregion

        #region Overrides
        /// <summary>
        /// The base popup uses this view as the content area it shows and hides, so it must return
        /// the connected outlet.
        /// </summary>
        protected override ViewWithCommand ViewContent
        {
            get { return viewContent; }
        }


        protected override void InitializeBindings()
        {

        }

        protected override void InitializeCustomViews()
        {
           
        }

        #endregion
    }
}
