/*
 * Bundles into one object the canvas translate and release callbacks, the getter and setter of the
 * text entry's editing mode, and the palette view.
 */
using System;
using System.Drawing;
using Wellevia.ClientApp.ScoreViewer.Controls;

namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// How the score is moved to bring a text into view and back: the canvas move, its release,
    /// and the editing state of the text while it happens.
    /// </summary>
    public class ScrollHandleTextDraw
    {
        /// <summary>
        /// The private constructor and private setters mean that values come only from MakeInstance
        /// and never change afterwards.
        /// </summary>
        private ScrollHandleTextDraw()
        {
        }

        public Action<float, float> TranslateCanvas3D { get; private set; }
        public Action ReleaseTranslateCanvasSpecifier { get; private set; }
        public Action<PointF> ReleaseTranslateCanvasSpecifierForWeakDependency { get; private set; }
        public Func<bool> GetTextEntryIsEditingMode { get; private set; }
        public Action<bool> SetTextEntryIsEditingMode { get; private set; }
        public PaletteView PaletteView { get; private set; }

        /// <summary>
        /// Each delegate and the palette view are stored as given, null included, in the property
        /// of the same name, so a caller must check for null before invoking one.
        /// </summary>
        public static ScrollHandleTextDraw MakeInstance(TextTool textTool, Action<float, float> translateCanvas3D, Action releaseTranslateCanvasSpecifier,
            Action<PointF> releaseTranslateCanvasSpecifierForWeakDependency, Func<bool> getTextEntryIsEditingMode, Action<bool> setTextEntryIsEditingMode,
            PaletteView paletteView)
        {
            return new ScrollHandleTextDraw
            {
                TranslateCanvas3D = translateCanvas3D,
                ReleaseTranslateCanvasSpecifier = releaseTranslateCanvasSpecifier,
                ReleaseTranslateCanvasSpecifierForWeakDependency = releaseTranslateCanvasSpecifierForWeakDependency,
                GetTextEntryIsEditingMode = getTextEntryIsEditingMode,
                SetTextEntryIsEditingMode = setTextEntryIsEditingMode,
                PaletteView = paletteView
            };
        }
    }
}
