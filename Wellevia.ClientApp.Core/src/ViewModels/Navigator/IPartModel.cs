/*
 * Bindable contract for one selectable part entry. It provides display data such as cover, title,
 * artist, icons and a brief summary, along with a sort key and preselection and open-state flags.
 * It also carries the info needed to open its score and an asynchronous select command.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.ViewModels.Navigator
{
	public interface IPartModel : IMvxNotifyPropertyChanged
	{
		bool IsCurrentOpened { get; set; }
		string Cover { get; }
		string Title { get; }
		string ArtistName { get; }
		IList<InstrumentationModel> Icons { get; }
		string BriefInfo { get; }
		ulong SortOrder { get; }
		bool IsPreselected { get; }
		ScoreOpenInfoModel ScoreOpenInfo { get; }
		IMvxAsyncCommand SelectCommand { get; }
	}
}
