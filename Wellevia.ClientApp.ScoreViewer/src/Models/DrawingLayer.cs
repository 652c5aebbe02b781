using System.Collections.ObjectModel;

namespace Wellevia.ClientApp.ScoreViewer.Models
{
	/// <summary>
	/// An annotation layer of the open score with the elements drawn on it.
	/// </summary>
	public class DrawingLayer
	{
		public DrawingLayer(string id, int order)
		{
			Id = id;
			Order = order;
			DrawElements = new ObservableCollection<DrawElement>();
		}

		public string Id { get; }

		public int Order { get; }

		/// <summary>
		/// The layer new elements are drawn on.
		/// </summary>
		public bool IsCurrent { get; set; }

		public bool IsVisible { get; set; } = true;

		public ObservableCollection<DrawElement> DrawElements { get; }
	}
}
