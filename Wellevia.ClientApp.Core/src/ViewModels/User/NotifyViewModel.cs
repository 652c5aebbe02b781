/*
 * Popup view model that shows a message with a tick or heart icon. The constructor stores the
 * message and icon kind. If the platform has registered an INotifyPopupIconProvider, it also picks
 * the image string through _icons, which maps each icon kind to a provider property.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;
using System;
using System.Collections.Generic;

namespace Wellevia.ClientApp.Core.ViewModels.User
{
    public class NotifyViewModel : BasePopupViewModel
    {
        /// <summary>
        /// Only Tick and Heart have entries, so any other NotifyIcon value makes the lookup in the
        /// constructor throw when a provider is registered.
        /// </summary>
        private readonly Dictionary<NotifyIcon, Func<INotifyPopupIconProvider, string>> _icons;

        public NotifyViewModel(string message, NotifyIcon notifyIcon = NotifyIcon.Tick)
        {
            _icons = new Dictionary<NotifyIcon, Func<INotifyPopupIconProvider, string>>
            {
                [NotifyIcon.Tick] = provider => provider.TickIcon,
                [NotifyIcon.Heart] = provider => provider.HeartIcon
            };

            Message = message;
            NotifyIcon = notifyIcon;

            // The platform hands in the icon images; without a provider the popup shows no image.
            if (Mvx.IoCProvider.TryResolve<INotifyPopupIconProvider>(out var iconProvider))
            {
                Image = _icons[notifyIcon](iconProvider);
            }
        }

        private NotifyIcon _notifyIcon = NotifyIcon.Tick;

        public NotifyIcon NotifyIcon
        {
            get => _notifyIcon;
            set => SetProperty(ref _notifyIcon, value);
        }


        /// <summary>
        /// Replaced by the constructor's message argument on creation.
        /// </summary>
        private string _message = "Message";

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message,value);
        }

        private string _image;

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

    }
}
