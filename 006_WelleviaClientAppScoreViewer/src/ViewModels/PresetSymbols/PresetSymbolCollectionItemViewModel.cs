using MvvmCross.Commands;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.Platform.Contracts.Profiles;
using Wellevia.ClientApp.ScoreViewer.Utils.Extensions;
using Wellevia.Platform.Contracts.Search;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols
{
	public partial class PresetSymbolCollectionItemViewModel : BaseViewModel, IPresetSymbolCollectionItemViewModel
	{
		private readonly PresetSymbolModel _model;

		private bool _isSelected;
		private double _size;
		private bool _isInEditMode;
		private bool _isHighlighted;
		private readonly IMvxCommand<IPresetSymbolCollectionItemViewModel> _selectItemCommand;
		private readonly IMvxCommand<IPresetSymbolCollectionItemViewModel> _removeFromFavoritesCommand;

		public string Id { get; }

		public string Description { get; }

		public bool IsFeatured { get; }

		public string SvgPath { get; }

		public string PresetSymbolCategoryRef { get; }

		public IMvxCommand<IPresetSymbolCollectionItemViewModel> SelectItemCommand { get; }

		public IMvxCommand<IPresetSymbolCollectionItemViewModel> RemoveFromFavoritesCommand { get; }

		public bool IsSelected { set => RaiseAndSetIfChanged(ref _isSelected, value); }

		public double Size { set => RaiseAndSetIfChanged(ref _size, value); }

		public Color Color { set => RaiseAndSetIfChanged(ref _color, value); }

		public bool IsInEditMode { set => RaiseAndSetIfChanged(ref _isInEditMode, value); }

		public bool IsHighlighted { set => RaiseAndSetIfChanged(ref _isHighlighted, value); }

		/// <summary>
		/// Copies the model's display fields once; later edits to the model are not reflected in
		/// Id, Description, SvgPath or the category reference.
		/// </summary>
		public PresetSymbolCollectionItemViewModel(PresetSymbolModel model,
			double presetSymbolSize,
			string presetSymbolColor,
			IMvxCommand<IPresetSymbolCollectionItemViewModel> selectItemCommand,
			IMvxCommand<IPresetSymbolCollectionItemViewModel> removeFromFavoritesCommand = null)
		{
			_model = model;

			Size = presetSymbolSize;
			// The colour arrives as a string from settings and is converted to a Forms colour
			// here; Size and Color are then kept per item.
			Color = presetSymbolColor.ToFormsColor();
			Id = model.Id;
			Description = model.Description;
			IsFeatured = model.IsFeatured;
			SvgPath = model.SvgPath;
			// Holds the category id, not its name; the All view regroups merged pages by this id.
			PresetSymbolCategoryRef = model.PresetSymbolCategoryId;

			SelectItemCommand = selectItemCommand;
			RemoveFromFavoritesCommand = removeFromFavoritesCommand;
		}
	}
}
