/*
 * Forms a base for list row view models: it holds the item's link, type, id, saved state and the
 * commands the row's owner assigns, and it exposes image transformation lists for binding.
 * Services come from the Mvx container through Lazy wrappers, so each is resolved only on the
 * first read of its accessor. The saved state is toggled through the library service by the
 * command that LibrarySaveToggle builds, and also by the context menu handlers. Assigning
 * ContextMenu makes the menu show its always-visible items and reload its list.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Commands;
using Wellevia.ClientApp.Core.Services.Settings;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels
{
    public class BaseItemViewModel : MvxViewModel, IListEntry
    {
        /// <summary>
        /// When true, the save-to-library handler checks connectivity first and returns without
        /// changing IsSaved if there is no internet access.
        /// </summary>
        protected bool _checkInternetConnection = false;

        private readonly Lazy<IDialogService> _lazyDialogService;
        private readonly Lazy<IDefaultImagesProvider> _lazyDefaultImagesProvider;
        private readonly Lazy<IMvxLog> _lazyLog;
        private readonly Lazy<IUserProfileManager> _lazyProfileManager;
        private readonly Lazy<IUISettingsAccessorService> _uiSettingsAccessorService;

        private ContextMenuViewModel _contextMenu;
        private bool _isSaved;

        public BaseItemViewModel()
        {
            _lazyDialogService = new Lazy<IDialogService>(() => Mvx.Resolve<IDialogService>());
            _lazyDefaultImagesProvider = new Lazy<IDefaultImagesProvider>(() => Mvx.Resolve<IDefaultImagesProvider>());
            _lazyLog = new Lazy<IMvxLog>(() => Mvx.Resolve<IMvxLog>());
            _lazyProfileManager = new Lazy<IUserProfileManager>(() => Mvx.Resolve<IUserProfileManager>());
            _uiSettingsAccessorService = new Lazy<IUISettingsAccessorService>(() => Mvx.Resolve<IUISettingsAccessorService>());
        }

        #region Properties

        public ContextMenuViewModel ContextMenu
        {
            get => _contextMenu;
            // Reassigning the same instance does nothing. A new instance shows its always-visible
            // items and reloads its list.
            protected set
            {
                if (_contextMenu == value)
                    return;

                _contextMenu = value;
                _contextMenu.ShowAlwaysMenuItems();
                _contextMenu.ReloadMenuItems();
            }
        }

        /// <summary>
        /// Subclasses return true to have the save handler wired in SetupContextMenuResultHandlers.
        /// </summary>
        public virtual bool IsSaveToLibraryVisible => false;

        public bool IsSaved
        {
            get => _isSaved;

            set
            {
                if (_isSaved == value)
                    return;

                _isSaved = value;
                RaisePropertyChanged(() => IsSaved);
            }
        }

        /// <summary>
        /// An auto-property, so changes made after binding raise no notification.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Saves the item to the library, or removes it when saved; the owner of the item hands it in.
        /// </summary>
        public IMvxAsyncCommand LibrarySaveToggleCommand { get; set; }

        public LinkModel Link { get; internal set; }

        public LinkType Type { get; set; }

        public string ItemId { get; set; }

        public IMvxAsyncCommand SelectCommand { get; set; }

        public IMvxCommand<object> ShowContextMenuCommand { get; protected set; }

        /// <summary>
        /// Each transformation property builds a new list on every read. The crop ratios of 1 and 1
        /// here give a square circle crop.
        /// </summary>
        public List<ITransformation> CircleTransformation => new List<ITransformation>
        {
            new CircleTransformation { CropWidthRatio = 1, CropHeightRatio = 1 }
        };

        public List<ITransformation> BlurredTransformation => new List<ITransformation>
        {
            new BlurredTransformation(2.5f)
        };

        public List<ITransformation> RoundedTransformation => new List<ITransformation>
        {
            new RoundedCornersTransformation()
            {
                RadiusX = CoreConstants.ImageCornerRoundingRadiusX,
                RadiusY = CoreConstants.ImageCornerRoundingRadiusY,
                CropWidthRatio = 1,
                CropHeightRatio = CoreConstants.ImageCropHeightRatio
            }
        };

        public List<ITransformation> TintTransformation => new List<ITransformation>
        {
            new TintTransformation(CoreConstants.OverlayTintHexWithAlpha)
        };

        public bool IsFirst { get; set; }

        public bool IsLastRow { get; set; }

        #endregion


        #region Protected

        /// <summary>
        /// The row's library button: saves the item's link to the library, or removes it when it
        /// is saved.
        /// </summary>
        protected IMvxAsyncCommand LibrarySaveToggle(Services.Library.ILibraryService libraryService) => new MvxAsyncCommand(async () =>
        {
            // Without a link the command does nothing.
            if (Link == null)
                return;
            var links = new List<LinkModel> { Link };
            // A saved item is removed and an unsaved one is added. IsSaved flips only when the
            // service returns true. For example, with IsSaved false, Add returning true makes it
            // true, and Add returning false leaves it false.
            if (IsSaved ? await libraryService.Remove(links) : await libraryService.Add(links))
                IsSaved = !IsSaved;
        });

        /// <summary>
        /// Each accessor resolves its service from the container the first time it is read and
        /// reuses it afterwards.
        /// </summary>
        protected IDialogService dialogService => _lazyDialogService.Value;
        protected IDefaultImagesProvider DefaultImagesProvider => _lazyDefaultImagesProvider.Value;
        protected IMvxLog log => _lazyLog.Value;
        protected IUserProfileManager userProfileManager => _lazyProfileManager.Value;

        /// <summary>
        /// The log helpers prefix the member name to the format string, as in BaseViewModel.
        /// </summary>
        protected void LogDebug(string memberName, string messageFormat, params object[] args)
        {
            // For example, memberName "Load" with format "id {0}" becomes "Load id {0}", and args
            // then fill the placeholder.
            log.DebugFormat($"{memberName} {messageFormat}", args);
        }

        protected void LogError(string memberName, string logMessage, Exception exception = null)
        {
            log.Error(logMessage, exception);
        }

        #endregion

        #region Private

        /// <summary>
        /// List.Find returns null when no item has the menu type, and SetupSaveToLibraryHandler
        /// checks for that null. The save handler is wired only when IsSaveToLibraryVisible is
        /// true.
        /// </summary>
        private void SetupContextMenuResultHandlers()
        {
            if (ContextMenu != null)
            {
                ContextMenu.AddItem = ContextMenu.MenuItems.Find(item => item.MenuType == ContextMenuItemType.SaveToLibrary);
                ContextMenu.ShowLessMenuItem = ContextMenu.MenuItems.Find(item => item.MenuType == ContextMenuItemType.ShowLess);
                
                if (IsSaveToLibraryVisible)
                    SetupSaveToLibraryHandler();            
            }
        }
    
        private void SetupSaveToLibraryHandler()
        {
            if (ContextMenu.AddItem == null)
                return;

            // The save item shows only while the row is not saved.
            ContextMenu.AddItem.VisibleSelectorFunc = () =>
            {
                return !IsSaved;
            };

            ContextMenu.AddItem.PrimillerSelectorFunc = async () =>
            {
                // The connectivity check runs only when _checkInternetConnection is set. Offline,
                // the handler returns before IsSaved changes.
                if (_checkInternetConnection)
                {
                    var isConnectedToInternet = await new Connectivity().IsConnectedAndHasAccessToInternet(true);
                    if (isConnectedToInternet == false)
                    {
                        return;
                    }
                }

                const string nameForLoging = "Save to library";
                // IsSaved is set before the try block, so an exception caught below does not reset
                // it.
                IsSaved = true;

                try
                {
                    switch (Link)
                    {
                    }
                }
                catch (Exception ex)
                {
                    // The log line holds the action name, the exception type name and its message.
                    log.Error("{0} command failed with error {1}:\r\n{2}", nameForLoging, ex.GetType().Name, ex.Message);
                }
            };
        }
    
        private void SetupRemoveFromLibraryHandler()
        {
            if (ContextMenu.RemoveItem == null )
                return;

            // This handler keeps the remove item hidden, and selecting it clears IsSaved.
            ContextMenu.RemoveItem.VisibleSelectorFunc = () =>
            {
                return false;
            };

            ContextMenu.RemoveItem.PrimillerSelectorFunc = async () =>
            {
                IsSaved = false;
            };
        }

        #endregion
    }
}
