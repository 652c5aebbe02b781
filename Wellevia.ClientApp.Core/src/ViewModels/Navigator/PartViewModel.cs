using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Navigator
{
    /// <summary>
    /// List entry for a catalogue part; choosing it opens that part through ScoreOpenInfo.
    /// </summary>
    public class PartViewModel : BaseItemViewModel, IListEntry, IPartModel
    {
        private bool _isCurrentOpened;

        public PartViewModel(Wellevia.Platform.Contracts.Music.InstrumentModel part, EditionModel edition = null)
        {
            Part = part;
            Edition = edition;
            BriefInfo = PartHelper.CreateBriefInfo(Part);
            Icons = PartHelper.CreateInstrumentationIcons(Part);
            // A missing sort order falls back to the id's hash code, cast to ulong. String hash codes
            // can vary between process runs, so this fallback order is not stable across launches.
            SortOrder = ulong.TryParse(Part.SortOrder, out var sortOrder)
                ? sortOrder
                : (ulong) Part.Id.GetHashCode();
            SelectCommand = new MvxAsyncCommand(() => SelectHandler(ScoreOpenInfo), () => !IsCurrentOpened && SelectHandler != null);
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

        /// <summary>
        /// A new instance is built on every read, so it reflects the current Part. The part opens
        /// by its instrument version, which its stored item and annotations are known by.
        /// </summary>
        public ScoreOpenInfoModel ScoreOpenInfo =>
            new ScoreOpenInfoModel(LinkType.Instrument, Part.InstrumentVersionRef ?? Part.Id);

        public string Cover => Part.CoverImage?.Url;

        public string Title => Part.Title;

        public IList<InstrumentationModel> Icons { get; private set; }

        public string BriefInfo { get; private set; }

        public ulong SortOrder { get; private set; }

        public bool IsPreselected => Part.IsPreselected;

        public Func<ScoreOpenInfoModel, System.Threading.Tasks.Task> SelectHandler { get; internal set; }

        public string ArtistName => PartHelper.CreateArtistName(Edition, composersFirst: false);

        #endregion

        #region Properties

        protected Wellevia.Platform.Contracts.Music.InstrumentModel Part { get; }

        protected EditionModel Edition { get; }

        #endregion
    }
}
