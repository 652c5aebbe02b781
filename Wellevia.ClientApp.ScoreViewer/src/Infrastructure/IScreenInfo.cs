namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IScreenInfo {
		double Height { get; }

		double Width { get; }

		double Scale { get; }

		bool IsLandscape { get; }

		/// <summary>
		/// The longer side of the screen.
		/// </summary>
		double MaxSize { get; }

		/// <summary>
		/// The factor images are drawn at on this screen.
		/// </summary>
		float ImageScaleFactor { get; }

		/// <summary>
		/// A size given in points for the kind of device, in pixels of this screen.
		/// </summary>
		double ScaleValue(double value, ScaleType scaleType);
		
		void Init();

		/// <summary>
		/// applyDipScale tells whether the size still has to be converted with the screen scale.
		/// </summary>
		void UpdateSize(double width, double height, bool applyDipScale = false);
	}
}
