using System;
using System.IO;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.Models;
using Wellevia.Shared;
using System.Net.Http;
using FFImageLoading;
using MvvmCross.Logging;
using MvvmCross;
using Xamarin.Essentials;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Provides image data for the app; the type currently holds no state.
    /// </summary>
    public class ImageDataProvider : IImageDataProvider
    {
       
        public ImageDataProvider()
        {
            
        }

        /// <summary>
        /// Reads the item placeholder image named by the default images provider, as given or
        /// beside the app; null when it is not there.
        /// </summary>
        public byte[] LoadScoreLoadingPlaceholder()
        {
            if (Mvx.IoCProvider.TryResolve(out IDefaultImagesProvider defaultImagesProvider) == false
                || string.IsNullOrEmpty(defaultImagesProvider.ItemPlaceholder))
                return null;

            var path = defaultImagesProvider.ItemPlaceholder;
            if (File.Exists(path) == false)
                path = Path.Combine(AppContext.BaseDirectory, defaultImagesProvider.ItemPlaceholder);

            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        
    }
}
