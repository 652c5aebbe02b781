/*
 * Data source for lozenge cells built on BaseCollectionViewDataSource, pairing object models with
 * LozengeCollectionCellView cells.
 */
using System.Runtime.CompilerServices;

using Foundation;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources;
using AppKit;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
	public class LozengeCellSource : BaseCollectionViewDataSource<object, LozengeCollectionCellView>
	{
        #region Private Variables
        private readonly IDefaultImagesProvider _defaultImagesProvider;
        #endregion

		/// <summary>
		/// The collection view and the optional items, null by default, go straight to the base
		/// constructor, whose second argument is passed as null.
		/// </summary>
		public LozengeCellSource(NSCollectionView collectionView, System.Collections.IEnumerable items = null) : base(collectionView, null, items)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetupView(object model, LozengeCollectionCellView view)
		{
		}
	}
}
