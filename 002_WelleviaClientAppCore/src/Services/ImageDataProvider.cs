using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Data;
using Wellevia.Shared;
using System.Net.Http;
using FFImageLoading;
using MvvmCross.Logging;
using Wellevia.ClientApp.ScoreViewer.Infrastructure.Authentication;
using MvvmCross;
using FFImageLoading.Extensions;
using FFImageLoading.Cache;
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

        
    }
}
