/*
 * Implements IBookmarkIndicatorDrawer for view mode. Draw, DrawBar and DrawBookMarks have empty
 * bodies, so a Draw call changes nothing on the canvas.
 */
using SkiaSharp;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
    public class ViewModeBookmarkIndicatorDrawer : IBookmarkIndicatorDrawer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SKCanvas canvas, SKImageInfo info, BookmarkIndicatorDrawParams @params)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBar(SKCanvas canvas, SKImageInfo info, BookmarkIndicatorDrawParams @params)
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBookMarks(SKCanvas canvas, SKImageInfo info, BookmarkIndicatorDrawParams @params)
        {
        }
    }
}
