/*
 * Gives the page list as an IList and a page's body as unread HttpContent, leaving the reading to
 * the caller; both calls take the source type.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using KdaViewer.Models;
using Wellevia.ClientApp.ScoreViewer.Shared.Enums;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IPagesource {
		Task<IList<PageModel>> GetPagesAsync(ScoreSourceType sourceType, KdaStoreItem item);

		Task<HttpContent> GetPageContentAsync(ScoreSourceType sourceType, KdaStoreItem item, string pageId);
	}
}
