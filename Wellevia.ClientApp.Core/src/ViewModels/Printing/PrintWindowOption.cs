/*
 * Views a print window can show, with Edition as the zero default.
 */
namespace Wellevia.ClientApp.Core.ViewModels.Printing
{
	public enum PrintWindowOption
	{
		Edition,
		Instrument,
		PageSelector,
		Offline,
		ZoomPage
	}
}
