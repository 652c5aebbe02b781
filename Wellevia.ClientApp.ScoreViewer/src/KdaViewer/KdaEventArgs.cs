/*
 * Event argument types. One carries the page chosen in the viewer, set at construction and
 * read-only after. The other takes a navigation flag through a set-only property.
 */
using System;
using KdaViewer.Models;

namespace KdaViewer
{
    public class KdaPageSelectedEventArgs : EventArgs
    {
        private readonly PageModel _pageModel;

        public KdaPageSelectedEventArgs(PageModel selectedPage)
        {
            SelectedPage = selectedPage;
        }

        public PageModel SelectedPage { get; }
    }

    public class ModeChangedEventArgs : EventArgs
    {
        private bool _isNavigation;

        public bool IsNavigation
        {
            set => _isNavigation = value;
        }
    }

}
