/*
 * Holds watermark settings made of an AssetModel from the Content namespace plus integer opacity,
 * width and height. All four properties are write-only, and their setters store nothing, so the
 * asset stays null and the integers stay zero.
 */
using System.Diagnostics;

using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.DynamicSeats
{
    public class WatermarkSettingsModel
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AssetModel watermarkAsset;

        /// <summary>
        /// Opacity is stored as an int, and the class sets no range for it, so negative or very
        /// large levels are not rejected here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int opacityLevel;

        /// <summary>
        /// Width and height are plain ints with no unit or bounds given in this class.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int height;

        public AssetModel WatermarkAsset
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public int OpacityLevel
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public int Width
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }

        public int Height
        {
            // ReSharper disable once ValueParameterNotUsed
            set
            {
            }
        }
    }
}
