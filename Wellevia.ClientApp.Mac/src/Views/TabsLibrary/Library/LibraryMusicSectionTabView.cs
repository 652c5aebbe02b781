/*
 * A custom view that lists the works of one worktitle section in a table. Assigning DataContext
 * stores the section and gives the table a new source built from the section's items, each shown
 * in a search result music cell.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.ArtistOrPublisherWorktitleSection;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Wellevia.ClientApp.Mac.Views.Search;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Library
{
    [Register("LibraryMusicSectionTabView")]
    public class LibraryMusicSectionTabView : CustomViewBase<LibraryMusicSectionTabView>
    {
        // --- Fields
        private global::Wellevia.ClientApp.Core.ViewModels.ArtistOrPublisherWorktitleSection.WorktitleSection _artistWorktitleSection;

        // --- Properties
        public NSTableView TblView => tblView;

        /// <summary>
        /// The section whose works the table lists.
        /// </summary>
        public WorktitleSection DataContext {
            get => _artistWorktitleSection;
            set {
                _artistWorktitleSection = value;
                // A new source is built on every assignment, even of the same section; a null
                // section hands null items to Create.
                tblView.Source = LibraryItemsTableSource<EditionItemViewModel, SearchResultMusicCell>.Create(tblView, value?.Items);
            }
        }

        public LibraryMusicSectionTabView(CGRect frameRect) : base(frameRect)
        {
            // Only the frame and parameterless constructors call the empty SetupView.
            this.SetupView();
        }

        public LibraryMusicSectionTabView() : base()
        {
            this.SetupView();
        }

        // --- Ctors created by Xamarin Unified
        public LibraryMusicSectionTabView(NSCoder coder) : base(coder)
        {
        }

        protected internal LibraryMusicSectionTabView(IntPtr handle) : base(handle)
        {
        }

        protected LibraryMusicSectionTabView(NSObjectFlag t) : base(t)
        {
        }

        public void SetupView()
        {
        }

        [Outlet]
        private TableSources.WelleviaTableView tblView { get; set; }

        /// <summary>
        /// Disposes and clears the table outlet; the DataContext setter reads that outlet, so it
        /// must not run after this.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (tblView != null) {
                tblView.Dispose();
                tblView = null;
            }
        }
    }
}
