using System;
using System.Collections.Generic;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.List;
using Wellevia.ClientApp.Core.ViewModels.Score;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared.Utils;

namespace Wellevia.ClientApp.Core.ViewModels.Navigator
{
    /// <summary>
    /// List entry for a part inside a playlist; order and brief info come from the playlist item
    /// rather than the part.
    /// </summary>
    public class PlaylistPartModel : BaseItemViewModel, IListEntry, IPartModel
    {
        private bool _isCurrentOpened;

        public PlaylistPartModel(PlaylistItemModel item)
        {
            Item = item;
            Icons = PartHelper.CreateInstrumentationIcons(Item.Part);
            // Keeps the playlist's own order, not the part's creation time.
            SortOrder = Item.SortOrder;
        }

        #region IPartModel

        public bool IsCurrentOpened
        {
            get => _isCurrentOpened;
            set
            {
                // Notifications fire only on a real change; SelectCommand is raised too so its
                // can-execute state is read again.
                if (value != _isCurrentOpened)
                {
                    _isCurrentOpened = value;

                    RaisePropertyChanged(nameof(SelectCommand));
                    RaisePropertyChanged(nameof(IsCurrentOpened));
                }
            }
        }

        public Func<ScoreOpenInfoModel, System.Threading.Tasks.Task> SelectHandler { get; internal set; }

        public string Title => Item.Part.Title;

        /// <summary>
        /// A new instance is built on every read. It throws if Item.Part, Name or PartRef is null.
        /// </summary>
        public ScoreOpenInfoModel ScoreOpenInfo =>
            new ScoreOpenInfoModel
            {
                ScoreId = Item.Part.Id,
                InstrumentName = Item.Part.Name.Formatted,
                PartRefId = Item.Part.PartRef.Id,
                PartFileName = Item.Part.PartFileName,
            };

        public string Cover => Item.Part.PreviewFileUrl;

        public string ArtistName => PartHelper.CreateArtistName(Item.Part, composersFirst: false);

        public IList<InstrumentationModel> Icons { get; private set; }

        public string BriefInfo => Item.BriefInfo;

        public ulong SortOrder { get; private set; }

        /// <summary>
        /// A missing IsPreselected on the part counts as not preselected.
        /// </summary>
        public bool IsPreselected => Item.Part.IsPreselected ?? false;

        #endregion

        #region Properties

        protected PlaylistItemModel Item { get; }

        #endregion
    }
}
