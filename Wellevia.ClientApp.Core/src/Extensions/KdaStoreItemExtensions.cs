using MvvmCross;
using Wellevia.ClientApp.Core.Infrastructure;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Extensions
{
	public static class KdaStoreItemExtensions
	{
		/// <summary>
		/// Where the document of the item is kept on the device: in the uploads folder, under the
		/// item's id.
		/// </summary>
		public static string GetDownloadPath(this KdaStoreItem item)
		{
			return Mvx.IoCProvider.Resolve<IFileStorage>().GetPath(FileTypes.Uploads, item.Id).GetAwaiter().GetResult();
		}
	}
}
