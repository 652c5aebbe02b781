/*
 * OneSignal device types, numbered 0 to 11 by position. SMS skips ahead to 14.
 */
namespace Wellevia.Shared
{
	public enum OneSignalDeviceType
	{
		iOS,
		Android,
		Amazon,
		WindowsPhone,
		ChromeApps,
		ChromeWebPush,
		Windows,
		Safari,
		Firefox,
		MacOS,
		Alexa,
		Email,
		SMS = 14
	}
}
