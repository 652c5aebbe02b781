using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Core.Constants.Navigation;
using Wellevia.ClientApp.Core.Managers;
using Wellevia.ClientApp.Core.Messages;
using Wellevia.ClientApp.Core.Objects;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Instruments;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Login;
using Wellevia.ClientApp.Core.ViewModels.Profile;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Navigation
{
    /// <summary>
    /// All state here is static, so one menu and one selection are shared by the whole app process.
    /// </summary>
    public static class MenuNavigationManager
    {
        /// <summary>
        /// This is a plain List, so adding or removing items from more than one thread needs
        /// outside locking.
        /// </summary>
        public static readonly IList<MenuItem> MenuItems = new List<MenuItem>();

        private static readonly IMvxNavigationService _navigationService;

        private static bool _isNavigating;

        /// <summary>
        /// This is a lock object for the navigation state. It is not readonly, so it must never be
        /// reassigned while a lock on it is held.
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Only this class can change the selection. Views read it but cannot set it.
        /// </summary>
        public static MenuItem SelectedItem { get; private set; }

        public static IMvxCommand<MenuItem> MenuItemClickCommand { get; set; }

        public static void ChangeTab(TabType type)
        {
        }

        public static void SetNavigationCompleted()
        {
        }
    }
}
