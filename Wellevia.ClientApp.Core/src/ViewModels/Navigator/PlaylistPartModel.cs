/*
 * Presents one playlist entry as an IPartModel for the navigator list. Title, artist, cover and
 * instrumentation are read from the wrapped PlaylistItemModel on each access, while the icons and
 * sort position are fixed when the object is built. Selecting the entry hands its ScoreOpenInfo to
 * SelectHandler, which must be assigned before the command can run.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Navigator
{
    public class PlaylistPartModel : BaseItemViewModel, IListEntry, IPartModel
    {
        private bool _isCurrentOpened;

        public PlaylistPartModel(PlaylistItemModel item, int position)
        {
            Item = item;
            // Icons are built once here, so later changes to the item's instrumentation do not
            // reach them.
            Icons = PartHelper.CreateInstrumentationIcons(Item);
            // The list keeps playlist order: the entry at position 2 gets SortOrder 2.
            SortOrder = (ulong) position;
            // The command can run only while the entry is not the opened one and a handler has
            // been assigned.
            SelectCommand = new MvxAsyncCommand(() => SelectHandler(ScoreOpenInfo), () => !IsCurrentOpened && SelectHandler != null);
        }

        #region IPartModel

        public bool IsCurrentOpened
        {
            get => _isCurrentOpened;
            set
            {
                if (value != _isCurrentOpened)
                {
                    _isCurrentOpened = value;

                    // Raised so that bound views query the command's can-execute again, since it
                    // depends on IsCurrentOpened.
                    RaisePropertyChanged(nameof(SelectCommand));
                    RaisePropertyChanged(nameof(IsCurrentOpened));
                }
            }
        }

        public Func<ScoreOpenInfoModel, System.Threading.Tasks.Task> SelectHandler { get; internal set; }

        public string Title => Item.Title;

        /// <summary>
        /// A new instance is built on every read; the item opens what its link names.
        /// </summary>
        public ScoreOpenInfoModel ScoreOpenInfo =>
            new ScoreOpenInfoModel(Item.Link?.LinkType ?? LinkType.Instrument, Item.Link?.ResourceRef ?? Item.Id);

        /// <summary>
        /// CoverImage is preferred and Cover is the fallback; with neither set, the result is null.
        /// </summary>
        public string Cover => (Item.CoverImage ?? Item.Cover)?.Url;

        public string ArtistName => PartHelper.CreateArtistName(Item, composersFirst: false);

        public IList<InstrumentationModel> Icons { get; private set; }

        /// <summary>
        /// The item's own instrumentation text is used as is, rather than being built by
        /// PartHelper.
        /// </summary>
        public string BriefInfo => Item.Instrumentation;

        public ulong SortOrder { get; private set; }

        /// <summary>
        /// A playlist item is chosen by the user, never preselected.
        /// </summary>
        public bool IsPreselected => false;

        #endregion

        #region Properties

        protected PlaylistItemModel Item { get; }

        #endregion
    }
}
