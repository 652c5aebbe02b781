using Wellevia.ClientApp.ScoreViewer.Models;
using SkiaSharp;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wellevia.ClientApp.ScoreViewer.Rendering
{
	/// <summary>
	/// Plain Add and Remove leave undo history untouched. The WithHistory variants record the
	/// change so it can be undone.
	/// </summary>
	public interface IAnnotationManager : IAnnotationProvider {
		string CurrentLayerId { get; }
		SKTypeface CurrentTypeface { get; }
		SKBlendMode CurrentBlendMode { get; }

		void CancelPath(long id);
		/// <summary>
		/// The temporary flag marks a layer switch that is not meant to be kept.
		/// </summary>
		void SetCurrentLayer(string layerId, bool temporary);
		Task LoadAnnotations(IList<int> pageNumbers);

		void Add(DrawElement drawElement);
		void Remove(DrawElement drawElement);

		void AddWithHistory(DrawElement drawElement);
		void RemoveWithHistory(DrawElement drawElement);
		void RemoveById(string id, int pageNumber);
		/// <summary>
		/// Drops the newest history entry without applying it.
		/// </summary>
		void RemoveLastFromHistory();
        void ResetInProgressPaths();

        /// <summary>
        /// Update returns whether the item was found and changed.
        /// </summary>
        bool Exists(DrawElement element);
        bool Update(DrawElement item);

    }

	/// <summary>
	/// This is the read and persist side. Renderers can depend on it without getting edit access.
	/// </summary>
	public interface IAnnotationProvider {
		IEnumerable<DrawElement> GetRenderableAnnotations(int pageNumber);
        IEnumerable<DrawElement> GetOrderedAnnotationsFromTheCurrentLayer(int pageNumber);
        IEnumerable<SKPath> GetInProgressPaths();
		/// <summary>
		/// Pages must be flagged through RequirePersistanceForPage for their changes to be written
		/// here.
		/// </summary>
		Task PersistPendingChanges();
		void RequirePersistanceForPage(int pageNumber);
	}
}
