namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface IScreenInfo {
		double Height { get; }

		double Width { get; }

		double Scale { get; }

		bool IsLandscape { get; }
		
		void Init();

		/// <summary>
		/// applyDipScale tells whether the size still has to be converted with the screen scale.
		/// </summary>
		void UpdateSize(double width, double height, bool applyDipScale = false);
	}
}
