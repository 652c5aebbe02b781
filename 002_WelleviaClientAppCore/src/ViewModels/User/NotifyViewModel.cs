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
        /// Maps each icon kind to a function that picks its image from an icon provider.
        /// </summary>
        private readonly Dictionary<NotifyIcon, Func<INotifyPopupIconProvider, string>> _icons;

        public NotifyViewModel(string message, NotifyIcon notifyIcon = NotifyIcon.Tick)
        {
        }

        /// <summary>
        /// Defaults to Tick, which matches the constructor's default argument.
        /// </summary>
        private NotifyIcon _notifyIcon = NotifyIcon.Tick;

        public NotifyIcon NotifyIcon
        {
            set => SetProperty(ref _notifyIcon, value);
        }


        /// <summary>
        /// Keeps a placeholder text until a message is set.
        /// </summary>
        private string _message = "Message";

        public string Message
        {
            set => SetProperty(ref _message,value);
        }

        private string _image;

        public string Image
        {
            // SetProperty raises change notification only when the value actually changes.
            set => SetProperty(ref _image, value);
        }

    }
}
