// Stand-in for MvvmCross (not served): lets the user pick a picture (implemented by the host platform).
using System;
using System.IO;

namespace MvvmCross.Plugin.PictureChooser
{
    public interface IMvxPictureChooserTask
    {
        /// <summary>
        /// Asks for a picture, scaled to at most <paramref name="maxPixelDimension"/> and encoded
        /// at <paramref name="percentQuality"/>; hands its stream on, or calls
        /// <paramref name="assumeCancelled"/> when none was chosen.
        /// </summary>
        void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled);
    }
}
