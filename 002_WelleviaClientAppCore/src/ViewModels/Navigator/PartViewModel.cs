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

        public PartViewModel(InstrumentModel part)
        {
            Part = part;
            BriefInfo = PartHelper.CreateBriefInfo(Part);
            Icons = PartHelper.CreateInstrumentationIcons(Part);
            // A CreatedAt of 0 falls back to the id's hash code, cast to ulong. String hash codes
            // can vary between process runs, so this fallback order is not stable across launches.
            SortOrder = Part.CreatedAt != 0
                ? Part.CreatedAt
                : (ulong) Part.Id.GetHashCode();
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
        /// A new instance is built on every read, so it reflects the current Part. It throws if
        /// Name or PartRef is null.
        /// </summary>
        public ScoreOpenInfoModel ScoreOpenInfo =>
            new ScoreOpenInfoModel
            {
                ScoreId = Part.Id,
                InstrumentName = Part.Name.Formatted,
                PartRefId = Part.PartRef.Id,
                PartFileName = Part.PartFileName,
            };

        public string Cover => Part.PreviewFileUrl;

        public string Title => Part.Title;

        public IList<InstrumentationModel> Icons { get; private set; }

        public string BriefInfo { get; private set; }

        public ulong SortOrder { get; private set; }

        /// <summary>
        /// A missing IsPreselected counts as not preselected.
        /// </summary>
        public bool IsPreselected => Part.IsPreselected ?? false;

        public Func<ScoreOpenInfoModel, System.Threading.Tasks.Task> SelectHandler { get; internal set; }

        public string ArtistName => PartHelper.CreateArtistName(Part, composersFirst: false);

        #endregion

        #region Properties

        protected InstrumentModel Part { get; }

        #endregion
    }
}
