using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using MvvmCross.Base;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Login;
using Wellevia.ClientApp.Core.ViewModels.Notifications;
using Wellevia.ClientApp.Core.ViewModels.Popups;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Views.Popups;
using ObjCRuntime;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// Maps each popup view model type to the Mac view that presents it. Popups are shown as
    /// popovers, and PopoverDelegate reports when they close.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly Lazy<IMvxLog> _logLazy;
        private readonly Lazy<IMvxMainThreadDispatcher> _lazyMainThreadDispatcher;

        /// <summary>
        /// Lazy, so the spinner view is built only the first time it is needed.
        /// </summary>
        private Lazy<SpinnerView> _spinner;
        private bool _isSpinning = false;

        /// <summary>
        /// Each value builds a new view on every call, so no view instance is reused between two
        /// openings.
        /// </summary>
        private readonly Dictionary<Type, Func<BasePopupView>> _popupViewCreators;

        protected NSWindow MainWindow
        {             
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                IMainWindow window = null;
                return window == null || window.IsDisposed ? null
                        : ((NSView)window.WindowController).Window;
            }
        }

        public bool IsSpinning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isSpinning;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogService()
        {
            // Every popup view model that should be shown needs an entry here, or this map has no
            // view to build for it.
            _popupViewCreators = new Dictionary<Type, Func<BasePopupView>>
            {
                [typeof(SearchPopupViewModel)] = () => ControllerFactory.CreateViewController<SearchPopupView>(),
                [typeof(MailPopupViewModel)] = () => ControllerFactory.CreateViewController<MailPopupView>(),
                [typeof(NotificationsPopupViewModel)] = () => ControllerFactory.CreateViewController<NotificationsPopupView>(),
                [typeof(SidebarMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<SidebarMenuPopupView>(),
                [typeof(SignInMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<SignInMenuPopupView>(),
                [typeof(SearchMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<SearchMenuPopupView>(),
                [typeof(NotificationsMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<NotificationsMenuPopupView>(),
                [typeof(TooltipsMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<TooltipsMenuPopupView>(),
                [typeof(NavigationMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<NavigationMenuPopupView>(),
                [typeof(MediaPopupViewModel)] = () => ControllerFactory.CreateViewController<MediaPopupView>(),
                [typeof(VolumeMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<VolumeMenuPopupView>(),
                [typeof(SlowdownMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<SlowdownMenuPopupView>(),
                [typeof(QualityMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<QualityMenuPopupView>(),
                [typeof(PanoramaMenuPopupViewModel)] = () => ControllerFactory.CreateViewController<PanoramaMenuPopupView>(),
                [typeof(ListeningViewModel)] = () => ControllerFactory.CreateViewController<ListeningView>(),
                [typeof(MessagingPopupViewModel)] = () => ControllerFactory.CreateViewController<MessagingPopupView>(),
                [typeof(FilesPopupViewModel)] = () => ControllerFactory.CreateViewController<FilesPopupView>(),
                [typeof(RenameFilePopupViewModel)] = () => ControllerFactory.CreateViewController<RenameFilePopupView>(),
                [typeof(AppDetailsRequestPopupViewModel)] = () => ControllerFactory.CreateViewController<AppDetailsRequestPopupView>()
            };
        }

        /// <summary>
        /// Receives the popover close notification from AppKit and forwards it to a single
        /// callback.
        /// </summary>
        private class PopoverDelegate : NSObject, INSPopoverDelegate
        {
            /// <summary>
            /// Only one callback is held, so setting OnClose again replaces the earlier one.
            /// </summary>
            private Action _OnClose;

            public Action OnClose
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    _OnClose = value;
                }
            }

            /// <summary>
            /// The exported name must match the Objective-C selector exactly, or AppKit never calls
            /// this method.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Export("popoverDidClose:")]
            public void DidClose(NSNotification notification)
            {
                // With no callback set, closing the popover has no effect here.
                _OnClose?.Invoke();
            }
        }
    }
}
