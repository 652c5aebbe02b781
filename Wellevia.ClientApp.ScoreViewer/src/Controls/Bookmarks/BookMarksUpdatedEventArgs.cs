/*
 * Event payload for a bookmark update: the page number, the full bookmark list, that page's
 * repeat, bookmark and skip marks, and whether skip was tapped. Every property is set-only and
 * stores into a private field with no getter, so the values cannot be read back through the
 * members of this class.
 */
using Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks.Models;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.Controls.Bookmarks
{
    public class BookMarksUpdatedEventArgs : EventArgs
    {
        private bool _skipTapped;
        private List<BookMark> _allBookMarks;
        private int _pageNumber;
        private BookMark _repeat;
        private BookMark _bookMark;
        private BookMark _skip;

        public bool SkipTapped { [MethodImpl(MethodImplOptions.NoInlining)] set => _skipTapped = value; }
        /// <summary>
        /// Stores the list reference as given; no copy is made.
        /// </summary>
        public List<BookMark> AllMookMarks { [MethodImpl(MethodImplOptions.NoInlining)] set => _allBookMarks = value; }
        public int PageNumber { [MethodImpl(MethodImplOptions.NoInlining)] set => _pageNumber = value; }
        public BookMark Repeat { [MethodImpl(MethodImplOptions.NoInlining)] set => _repeat = value; }
        public BookMark BookMark { [MethodImpl(MethodImplOptions.NoInlining)] set => _bookMark = value; }
        public BookMark Skip { [MethodImpl(MethodImplOptions.NoInlining)] set => _skip = value; }
    }
}
