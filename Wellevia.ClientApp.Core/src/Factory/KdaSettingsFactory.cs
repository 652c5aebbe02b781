using Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer;

namespace Wellevia.ClientApp.Core.Factory
{
	/// <summary>
	/// Settings the viewer opens a score with: where it opens (layer, page) and how the user works
	/// on it.
	/// </summary>
	public static class KdaSettingsFactory
	{
		/// <summary>
		/// An unset page opens the first; the reference is the instrument's, else the link's.
		/// </summary>
		public static KdaSettings NewKdaSettings(string layerId = null, int? startingPage = null, string linkId = null,
			KdaMode mode = KdaMode.UserAnnotations, string instrumentRef = null)
		{
			return new KdaSettings
			{
				LayerId = layerId,
				StartingPage = startingPage ?? 0,
				LinkId = linkId,
				InstrumentRef = instrumentRef,
				Ref = instrumentRef ?? linkId,
				Mode = mode,
				KdaUserAnnotationMode = mode == KdaMode.UserAnnotations,
				EncapsulatedUserAnnotationMode = mode == KdaMode.EncapsulateUserLayers
			};
		}
	}
}
