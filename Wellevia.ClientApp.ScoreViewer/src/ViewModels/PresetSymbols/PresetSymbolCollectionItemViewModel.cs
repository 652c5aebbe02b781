/*
 * Wraps one preset symbol as a bindable list item. The identity fields (id, description, featured
 * flag, path and category reference) are copied from the model once in the constructor and never
 * change. Selection, size, colour, edit mode, highlight and favourite state are settable and
 * notify bound views through SetProperty. The search-result constructor maps a search hit onto a
 * new model and chains to the main constructor without a remove-from-favourites command. Item
 * turns the current colour and size into the settings record used when the symbol is placed.
 */
using MvvmCross.Commands;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;
using Wellevia.Platform.Contracts.Profiles;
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
		private Color _color;
		private readonly IMvxCommand<IPresetSymbolCollectionItemViewModel> _selectItemCommand;
		private readonly IMvxCommand<IPresetSymbolCollectionItemViewModel> _removeFromFavoritesCommand;

		public string Id { get; }

		public string Description { get; }

		public bool IsFeatured { get; }

		public string SvgPath { get; }

		public string PresetSymbolCategoryRef { get; }

		/// <summary>
		/// Shared with the owning list: CreatePresetSymbol and the All list pass the base's
		/// ItemSelectionCommand to each item they make.
		/// </summary>
		public IMvxCommand<IPresetSymbolCollectionItemViewModel> SelectItemCommand { get; }

		/// <summary>
		/// Null unless the main constructor was given one; the search-result constructor never
		/// passes it.
		/// </summary>
		public IMvxCommand<IPresetSymbolCollectionItemViewModel> RemoveFromFavoritesCommand { get; }

		public PresetSymbolModel Model => _model;

		public string Title => _model.Title;

		public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

		/// <summary>
		/// Item truncates this to int, so a size of 4.7 is placed as 4.
		/// </summary>
		public double Size { get => _size; set => SetProperty(ref _size, value); }

		/// <summary>
		/// Item stores this as hex text through ToHex.
		/// </summary>
		public Color Color { get => _color; set => SetProperty(ref _color, value); }

		public bool IsInEditMode { get => _isInEditMode; set => SetProperty(ref _isInEditMode, value); }

		public bool IsHighlighted { get => _isHighlighted; set => SetProperty(ref _isHighlighted, value); }

		private bool _isInFavorite;

		public bool IsInFavorite { get => _isInFavorite; set => SetProperty(ref _isInFavorite, value); }

		public IPresetSymbolCollectionItemViewModel SelectedProperties => this;

		/// <summary>
		/// The symbol with the item's colour and size, as it is placed.
		/// </summary>
		public PresetToolWindowSettings Item => new PresetToolWindowSettings
		{
			Id = Id,
			PresetSymbolId = Id,
			SvgPath = SvgPath,
			IsFeatured = IsFeatured,
			Color = Color.ToHex(),
			Size = (int)Size
		};

		/// <summary>
		/// Marks the item a favourite or not, as the list of the given tab found it.
		/// </summary>
		public void Update(PresetSymbolTab filter, bool isFavorite)
		{
			IsInFavorite = isFavorite;
		}

		/// <summary>
		/// An item for a search result.
		/// </summary>
		public PresetSymbolCollectionItemViewModel(PresetSymbolSearchViewModel searchResult,
			double presetSymbolSize,
			string presetSymbolColor,
			IMvxCommand<IPresetSymbolCollectionItemViewModel> selectItemCommand)
			: this(new PresetSymbolModel
			{
				Id = searchResult.PresetSymbolId,
				Title = searchResult.Title,
				Description = searchResult.Description,
				SvgPath = searchResult.SvgPath,
				PresetSymbolCategoryRef = searchResult.PresetSymbolCategoryRef,
				FeaturedDisplayOrder = searchResult.FeaturedDisplayOrder,
				CategoryDisplayOrder = searchResult.CategoryDisplayOrder
			}, presetSymbolSize, presetSymbolColor, selectItemCommand)
		{
		}

		/// <summary>
		/// Every instance ends up here, whether built from a stored model or from a search hit.
		/// </summary>
		public PresetSymbolCollectionItemViewModel(PresetSymbolModel model,
			double presetSymbolSize,
			string presetSymbolColor,
			IMvxCommand<IPresetSymbolCollectionItemViewModel> selectItemCommand,
			IMvxCommand<IPresetSymbolCollectionItemViewModel> removeFromFavoritesCommand = null)
		{
			_model = model;

			Size = presetSymbolSize;
			// Color.FromHex parses the text the list gives, so the base's default "#000000"
			// becomes opaque black. The assignment goes through the property, so it raises a
			// change even during construction.
			Color = Color.FromHex(presetSymbolColor);
			// Id is what the lists match against the last chosen symbol, and what Item writes as
			// both Id and PresetSymbolId.
			Id = model.Id;
			Description = model.Description;
			IsFeatured = model.IsFeatured;
			SvgPath = model.SvgPath;
			// Holds the category reference, not its name; the All view regroups merged pages by it.
			PresetSymbolCategoryRef = model.PresetSymbolCategoryRef;

			SelectItemCommand = selectItemCommand;
			RemoveFromFavoritesCommand = removeFromFavoritesCommand;
		}
	}
}
