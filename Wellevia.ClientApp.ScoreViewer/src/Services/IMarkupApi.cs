/*
 * A Refit client: POST /predict turns a shape request into a list of int-to-double maps, and GET
 * /shapes lists shapes.
 */
using Wellevia.ClientApp.ScoreViewer.Models;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Services
{
	public interface IMarkupApi {
		[Post("/predict")]
		Task<List<Dictionary<int, double>>> PredictShapes([Body] ShapeRequest shapeRequest);

		[Get("/shapes")]
		Task<List<ShapeResponse>> GetShapes();
	}
}
