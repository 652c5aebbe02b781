/*
 * Loads one SkiaSharp typeface, taking no font name or size.
 */
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure {
	public interface ISkiaFontLoader {
		SKTypeface LoadTypeFace();
	}
}
