/*
 * Lets the user pick a picture file on macOS for the MvvmCross picture chooser. Both library
 * overloads go to one routine that opens a non-modal open panel for common image types. When a
 * file is chosen, it hands an open file stream and a generated name to the callback. The
 * stream-only overload wraps its callback so that the name is dropped.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.PictureChooser;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Views.Popups;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    public class PictureChooser : IMvxPictureChooserTask
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream, string> pictureAvailable, Action assumeCancelled)
        {
            ChoosePictureCommon(maxPixelDimension, percentQuality, pictureAvailable, assumeCancelled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
        {
            Action<Stream, string> callback = (stream, name) => pictureAvailable.Invoke(stream);
            ChoosePictureCommon(maxPixelDimension, percentQuality, callback, assumeCancelled);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ContinueFileOpenPicker(object args)
        {
            // not applicable...
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChoosePictureCommon(int maxPixelDimension, int percentQuality, Action<Stream, string> pictureAvailable, Action assumeCancelled)
        {
            NSOpenPanel panel = NSOpenPanel.OpenPanel;
            panel.CanChooseFiles = true;
            panel.CanChooseDirectories = false;
            panel.AllowedFileTypes = new string[] { "jpg", "gif", "png", "jpeg", "bmp" };
            // Begin returns at once and the callback runs when the panel closes, so results arrive
            // after ChoosePictureFromLibrary has already returned.
            panel.Begin(result =>
            {
                // 1 is the OK response; any other response counts as a cancel and calls
                // assumeCancelled.
                if (result.Equals(1))
                {
                    // Multiple selection is left at the panel's default, and only the first URL is
                    // used.
                    NSUrl url = panel.Urls[0];
                    System.Console.WriteLine(url.ToString(), url.LocalizedName);
                    if (url.IsFileUrl)
                    {
                        // The stream is handed over still open, so closing it is up to the
                        // callback.
                        var stream = File.OpenRead(url.Path);
                        // The name is a new GUID plus ".jpg", not the picked file's name.
                        var name = $"{Guid.NewGuid()}.jpg";
                        pictureAvailable.Invoke(stream, name);
                    }
                }
                else
                {
                    assumeCancelled.Invoke();
                }
            });
        }
    }
}
