/*
 * Supplies cells for a strip of content items in a collection view. GetItem picks a cell
 * identifier from the item's link type, asks the collection view for that cell and passes it to
 * SetupView, which binds the item into whichever cell class it got. The items go to the base class
 * and are also kept in a field, which GetItem indexes. An entry that is not a ContentItemViewModel
 * still gets a work title cell but is left unbound.
 */
using System.Collections;
using System.Linq;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.Infrastructure;
using MvvmCross;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using MvvmCross.Plugin.Messenger;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using CoreGraphics;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    public class StripCellSource : BaseCollectionViewDataSource<object, BaseCollectionView>
    {
        readonly IDefaultImagesProvider _defaultImagesProvider;

        private readonly IEnumerable _items;

        public StripCellSource(NSCollectionView collectionView, IEnumerable items) : base(collectionView, null, items)
        {
            _items = items;
        }

        /// <summary>
        /// Each item is shown by the cell of its kind: playlists, shared music and uploads have
        /// their own cells, work titles with several instruments theirs, any other work title the
        /// work title cell.
        /// </summary>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // ElementAt throws when the index is past the end; a null list or an entry of another
            // type leaves model null.
            var model = _items?.Cast<object>().ElementAt((int)indexPath.Item) as ContentItemViewModel;
            // For example, a Playlist item gets PlaylistCellView whatever its instruments, an item
            // of another type with HasMultiInstruments true gets the multi-instrument cell, and a
            // null model gets WorktitleCollectionCellView.
            var identifier = model?.Type switch
            {
                LinkType.Playlist => nameof(PlaylistCellView),
                LinkType.SharedMusic => nameof(SharedMusicCellView),
                LinkType.Uploads => nameof(UploadCollectionCellView),
                _ when model?.HasMultiInstruments == true => nameof(WorktitleMultiInstrumentalCollectionCellView),
                _ => nameof(WorktitleCollectionCellView),
            };
            // The identifier is the cell class name, so each cell class must be registered under
            // that name for MakeItem to find it.
            var item = collectionView.MakeItem(identifier, indexPath);
            if (item?.View is BaseCollectionView view)
            {
                SetupView(model, view);
            }

            return item;
        }

        /// <summary>
        /// Binds the cell to its content item; a click on it opens the item.
        /// </summary>
        public override void SetupView(object model, BaseCollectionView view)
        {
            if (!(model is ContentItemViewModel item))
            {
                return;
            }

            // Clicking the cell opens its item.
            view.ClickCommand = item.SelectCommand;

            // The view's runtime class picks which SetupView runs; an unlisted cell class keeps
            // only the click command.
            switch (view)
            {
                case WorktitleCollectionCellView worktitle:
                    worktitle.SetupView(item);
                    break;
                case WorktitleMultiInstrumentalCollectionCellView multiInstrumental:
                    multiInstrumental.SetupView(item);
                    break;
                case PlaylistCellView playlist:
                    playlist.SetupView(item);
                    break;
                case SharedMusicCellView sharedMusic:
                    sharedMusic.SetupView(item);
                    break;
                case UploadCollectionCellView upload:
                    upload.SetupView(item);
                    break;
            }
        }
    }
}
