/*
 * Loads a score's page list as PageModel metadata, then single pages as raw bytes by page id, both
 * by score source type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IKdaPageLoader {

		Task<List<PageModel>> DownloadPagesMetadata(KdaStoreItem item, ScoreSourceType sourceType);

		Task<byte[]> DownloadPage(KdaStoreItem instrumentId, string pageId, ScoreSourceType sourceType);
	}
}
