/*
 * Adapts a stored upload item into the IPartModel shape that the navigator lists. All values are
 * copied once in the constructor, so later changes to the source item do not show. Title and brief
 * info come from stored fields, not from PartHelper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.ViewModels.Navigator
{
    public class UploadPartModel : MvxNotifyPropertyChanged, IPartModel
    {
        private readonly string _title;
        private readonly string _briefInfo;
        private readonly IList<InstrumentationModel> _icons;
        private readonly IMvxAsyncCommand _getSelectCommand;

        public UploadPartModel(KdaStoreItem item)
        {
            // The title is shown on two lines: the score title, then the instrument text. It ends
            // in an empty line when Instrumentation is null.
            _title = item.Title + "\n" + item.Instrumentation;
            // The publisher fills the brief info line.
            _briefInfo = item.Publisher;
            // Icons are built from the item's own icon list.
            _icons = PartHelper.CreateInstrumentationIcons(item.InstrumentationIcons);
            ArtistName = item.Artist;
            // Creation time ticks make uploads created later sort with larger values.
            SortOrder = (ulong) item.CreatedAt.Ticks;

            _getSelectCommand = new MvxAsyncCommand(() => Task.CompletedTask);
        }

        #region IPartModel

        public bool IsCurrentOpened { get; set; }

        public string Cover { get; }

        public string Title => _title;

        public IList<InstrumentationModel> Icons => _icons;

        public string BriefInfo => _briefInfo;

        public string ArtistName { get; }

        public ulong SortOrder { get; }

        public bool IsPreselected { get; }

        public ScoreOpenInfoModel ScoreOpenInfo { get; }

        public IMvxAsyncCommand SelectCommand => _getSelectCommand;

        #endregion
    }
}
