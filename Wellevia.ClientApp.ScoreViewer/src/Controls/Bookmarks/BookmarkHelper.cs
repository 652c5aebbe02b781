/*
 * Static helper with no instance state. It holds private string ids, two hex colour strings, image
 * asset paths and integer sizes and offsets. Beside these sit two public entry points that take a
 * RelativeLayout and page numbers, and private helpers whose parameters are BookMark collections,
 * a view state, and RoundedBoxView and Image elements. Being private, those helpers can be reached
 * only through this class's own methods, so outside callers go in through the two public ones.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using Wellevia.ClientApp.ScoreViewer.Services.Rendering;
using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;
using RoundedBoxView.Forms.Plugin.Abstractions;
using SkiaSharp;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
  using RoundedBoxView = global::RoundedBoxView.Forms.Plugin.Abstractions.RoundedBoxView;

  public static class BookmarkHelper
  {
    private const string REPEAT_HOLDER_ID = "repeatHolder";
    private const string BOOKMARK_PLACEHOLDER_ID = "bookMarkPlaceHolder";
    private const string REPEAT_BOX_PLACEHOLDER_ID = "repeatPlaceHolderBox";
    private const string REPEAT_BORDER_PLACEHOLDER_ID = "repeatPlaceHolderBorder";
    private const string REPEAT_IMAGE_PLACEHOLDER_ID = "repeatPlaceHolderImage";

    public const string ColorRepeatBoxPlaceHolder = "#f4f4f4";
    /// <summary>
    /// This colour has eight hex digits where the box colour has six. Xamarin.Forms' Color.FromHex
    /// reads eight digits as #AARRGGBB, so the leading pair is an alpha channel and the border
    /// colour is partly see-through while the box colour is opaque.
    /// </summary>
    public const string ColorRepeatBoxPlaceHolderBorder = "#66738391";

    private const string ImageBookmarkOn = "Images/BookmarkRed.png";
    private const string ImageBookmarkBlue = "Images/BookmarkBlue.png";
    private const string ImageBookmarkPink = "Images/BookmarkPink.png";
    private const string ImageBookmarkGreen = "Images/BookmarkGreen.png";
    private const string ImageRepeat = "Images/RepeatBlack.png";
    private const string ImageRepeatClosed = "Images/RepeatCloseBlack.png";

    private const int RepeaterSize = 32;
    private const int RepeaterOffsetX = 24;
    private const int RepeaterOffsetY = 16;
    private const int RepeaterBorderSize = 1;
    private const int RepeaterImageSize = 16;
    private const int BookmarkWidth = 16;
    private const int BookmarkHeight = 32;

    private const int NavModeHorizontalOffset = 16;
    private const int NavModeVerticalOffset = 4;
    private const int ClickAreaAddedRadius = 5;
    
    /// <summary>
    /// Because of params, a call with no page arguments receives an empty array, not null, while an
    /// explicit null array arrives as null. Each entry may itself be null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DrawBookmarksLayer(RelativeLayout bookmarkLayer, params int?[] pages) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DrawPageBookmarks(int? pageNumber, RelativeLayout layout) { }

    /// <summary>
    /// Takes the same nullable-page array type as the params argument of DrawBookmarksLayer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void DrawBookmarks(RelativeLayout bookmarkLayer, int?[] pages) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void DrawRepeaters(RelativeLayout layout, IKdaViewState kdaViewState, List<BookMark> bookMarks) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void UpdatePageBookmarks(IEnumerable<BookMark> pageBookmarks, RelativeLayout relativeLayout) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void UpdateRepeater(IEnumerable<BookMark> bookMarks,
      RoundedBoxView repeatBoxPlaceHolderBorder, RoundedBoxView repeatBoxPlaceHolder, Image repeatImagePlaceHolder) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void UpdateBookmark(Image bookMarkPlaceHolder, IEnumerable<BookMark> bookMarks) { }
  }
}
